/*
 * Base for ad panels. init stores the ad resource, and open and close toggle the root object's
 * active state. The two executeDlg methods fire the assigned callback once and then clear it, so a
 * later report is ignored until a caller assigns a new delegate.
 */
using UnityEngine;
using UnityEngine.UI;

// 广告底层在底部是自定义的面板，打开了描述渠道回调，渠道回调本身不是真正广告器，等待外部的广告器，
// 外部广告器不执行任何事情，比如当广告器播放广告失败，则callback adv failed
public class AdvPanelBase : MonoBehaviour
{
    public RectTransform m_uiroot;
    public RectTransform m_refRectWebViewTran;
    public Image m_panelImg;

    public AdvDef.AdvRes att_advRes { get; private set; }
    public FenroVioAdvSystem.DlgAdvEventIsSuccess att_dlgAdvEventIsSuccess { get; set; }
    public FenroVioAdvSystem.DlgAdvEventEnd att_dlgAdvEventEnd { get; set; }


    public virtual void init(AdvDef.AdvRes res)
    {
        att_advRes = res;
    }

    public virtual void open(object param)
    {
        m_uiroot.gameObject.SetActive(true);
    }

    public virtual void close()
    {
        m_uiroot.gameObject.SetActive(false);
    }

    public virtual void executeDlg_isSuccess(bool isSuccess)
    {
        AdvDebug.LogWarning("isSuccess : " + isSuccess.ToString());
        if (att_dlgAdvEventIsSuccess != null)
        {
            att_dlgAdvEventIsSuccess(isSuccess);
            // Cleared after the call so the success callback fires at most once per assignment; a
            // repeat report only logs.
            att_dlgAdvEventIsSuccess = null;
        }
    }

    public virtual void executeDlg_end(bool isAutoEnd)
    {
        AdvDebug.LogWarning("isAutoEnd : " + isAutoEnd.ToString());
        if (att_dlgAdvEventEnd != null)
        {
            att_dlgAdvEventEnd(isAutoEnd);
            att_dlgAdvEventEnd = null;
        }
    }
}
