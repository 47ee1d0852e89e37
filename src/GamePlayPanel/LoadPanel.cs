/*
 * Loading screen with a fill bar and rotating tips. ShowPanel starts a coroutine that cycles the
 * tips every four seconds from a random start, and ClosePanel stops it and empties the bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadPanel : MonoBehaviour
{
    public Image image;
    public Text text;
    public List<string> tips;
    int tipIndex = 0;

    public void SetProcess(float value)
    {
        image.fillAmount = value;
    }


    public void ShowPanel(List<string> _tips)
    {
        tips = _tips;
        tipIndex = MRandom.Next(0, tips.Count);
        this.gameObject.SetActive(true);
        StartCoroutine(ShowTipText());
    }
    public void ClosePanel()
    {
        StopAllCoroutines();
        image.fillAmount = 0;
        this.gameObject.SetActive(false);
    }


    IEnumerator ShowTipText()
    {
        while (true)
        {
            // The pre-increment makes the first tip shown the one after the start index: with 3
            // tips and index 2, tips[0] appears. The list must be non-empty.
            text.text = tips[++tipIndex % tips.Count];

            yield return new WaitForSeconds(4f);
        }

    }



    public void OnClickShowNextTip()
    {
        StopAllCoroutines();
        tipIndex = MRandom.Next(0, tips.Count);

        StartCoroutine(ShowTipText());
    }

}
