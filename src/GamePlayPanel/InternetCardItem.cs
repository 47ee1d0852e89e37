/*
 * Fills one chat row that can show a received message, a sent message or a card message, each
 * through its own text fields. The Show methods only set texts and do not activate or hide
 * getMess, sendMess or getCard.
 */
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



    public void ShowSendMessItem(string _mess, string _name)
    {
        messsend.text = _mess;
        namesend.text = _name;
    }
    public void ShowGetMessItem(string _mess, string _name)
    {
        messget.text = _mess;
        nameget.text = _name;
    }
    public void ShowGetCardItem(string _mess, string _name)
    {
        messCard.text = _mess;
        nameCard.text = _name;

    }

    public void OnClickNotDown()
    {

    }

}
