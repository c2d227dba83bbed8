using UnityEngine;

public class LpPanel : AdvPanelBase
{
    public void openLpHtml(string html_lp)
    {

    }

    private void onClickImg()
    {

    }

    public override void open(object param)
    {
        base.open(param);
    }

    public override void close()
    {
        base.close();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
