using UnityEngine;
using UnityEngine.UI;

public class InternetCardItem : MonoBehaviour
{
    public GameObject getMess;  
    public Text messget;
    public Text nameget;
    [Space]
    public GameObject sendMess;
   
    public Text messsend;
    public Text namesend;
    [Space]
    public GameObject getCard;
   
    public Text messCard;
    public Text nameCard;
    public Image cardProcess;



    public void ShowSendMessItem(string _m, string _n)
    {
        messsend.text = _m;
        namesend.text = _n;
    }
    public void ShowGetMessItem(string _m, string _n)
    {
        messget.text = _m;
        nameget.text = _n;
    }
    public void ShowGetCardItem(string _m, string _n)
    {
        messCard.text = _m;
        nameCard.text = _n;

    }

    public void OnClickNotDown()
    {

    }

}
