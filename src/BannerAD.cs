using UnityEngine;

public class BannerAD : MonoBehaviour
{
    public UILabel text;
    // Start is called before the first frame update
    void Start()
    {
        text.bitmapFont = Global.Fonts[Global.Language - 1];
        text.text = Global.Strings[7][5];
        BannerCheck();
    }

    public void BannerCheck()
    {
        if(Data.pData.PurchasedGame())
        {
            Destroy(transform.gameObject);
        }
    }
}
