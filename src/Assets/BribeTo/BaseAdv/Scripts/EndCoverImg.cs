/*
 * Displays a swappable cover sprite and forwards each pointer press to an optional delegate
 * supplied by the owning page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EndCoverImg : MonoBehaviour, IPointerDownHandler
{
	public delegate void DlgClickEndCoverImg();
    
    public void setSprite( Sprite sprt ) {
        m_img.sprite = sprt;
    }
    
    
    public void OnPointerDown(PointerEventData eventData) {
        // Presses before a delegate is assigned are ignored.
        if (this.att_clickEndCoverImgDlg != null) {
            this.att_clickEndCoverImgDlg();
        }
    }

	public DlgClickEndCoverImg att_clickEndCoverImgDlg;
	
    private Image m_img;

    private void Awake() {
        m_img = this.gameObject.GetComponent<Image>();
    }
	
    void Start()
    {
    }
}
