/*
 * Pause overlay that freezes the game by setting Time.timeScale to 0 and telling the AI controller
 * that the snake must not move, and undoes both on close. While it is open, a coroutine animates
 * the buttons like a clock face driven by the system time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour
{
    public Transform rotatePoint;
    public Transform goOnText0;
    public Transform goOnText1;


    public Transform home;

    public Image homeImg;
    public Transform homeText0;
    public Transform homeText1;

    public Material lineMaterial;

    public void ShowPanel()
    {

        CardManager.Instance.MainC.aIPayerController.SnakeDontMove(false);
        Time.timeScale = 0;
        this.gameObject.SetActive(true);

        // The coroutine yields null each frame, so it keeps running while timeScale is 0.
        StartCoroutine(RotateButton());
    }


    public void ClosePanel()
    {
        CardManager.Instance.MainC.aIPayerController.SnakeDontMove(true);
        StopCoroutine(RotateButton());
        this.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    public void OnClickGoingOn()
    {

        ClosePanel();
    }

    public void OnClickBlackHome()
    {
        // ClosePanel runs first so that timeScale is back to 1 before the main card reloads.
        ClosePanel();
        CardManager.Instance.ReLoadMainCard(CardManager.Instance.MainC.loadPanel);

    }



    IEnumerator RotateButton()
    {
        while (true)
        {
            // Hour-hand angle in degrees clockwise from 12: at 3:30 it is 90 + 15 = 105, and x =
            // sin, y = cos turn it into a direction from the top.
            double angle = (System.DateTime.Now.Hour % 12) * 30f + System.DateTime.Now.Minute * 0.5f + (System.DateTime.Now.Second / 60d * 0.008333f);
            double rad = angle / 360 * (2 * System.Math.PI);
            double x = System.Math.Sin(rad);
            double y = System.Math.Cos(rad);
            Vector3 dir = new Vector3((float)x, (float)y, 0);


            goOnText0.localPosition = -dir * 40;
            goOnText1.localPosition = dir * 40;
            home.localPosition = dir * 140;
            homeText0.localPosition = -dir * 30;
            homeText1.localPosition = dir * 30;
            // Fraction of the current minute elapsed, e.g. 0.5 at 30 s and 0 ms.
            homeImg.fillAmount = System.DateTime.Now.Second / 60f + System.DateTime.Now.Millisecond / 60000f;
            homeImg.color = new Color(lineMaterial.color.r, lineMaterial.color.g, lineMaterial.color.b, homeImg.color.a);
            yield return null;
        }
    }








}
