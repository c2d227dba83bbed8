/*
 * Turns pointer down and pointer up events on this UI object into two optional parameterless
 * callbacks; either is skipped while unassigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickImg : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void DlgClickImgClick();
    /// <summary>
    /// These are plain properties, not events, so assigning a delegate replaces any earlier one.
    /// </summary>
    public DlgClickImgClick att_onClickDown { get; set; }
    public DlgClickImgClick att_onClickUp { get; set; }

    #region IPointerUpHandler interface
    public void OnPointerDown(PointerEventData eventData)
    {
        if (att_onClickDown != null)
        {
            att_onClickDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (att_onClickUp != null)
        {
            att_onClickUp();
        }
    }
    #endregion
}
