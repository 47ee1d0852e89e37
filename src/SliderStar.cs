/*
 * Shows the slider's value, cut to a whole number, as that many filled stars followed by hollow
 * ones up to five; 3.7 gives three filled and two hollow.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderStar : MonoBehaviour {
    public Text t;

    public Slider s;

    public void Change() {
        string str = string.Empty;
        int i = 1;
        for (; i <= (int)s.value; i++) {
            str += "★";
        }
        for (; i <= 5; i++) {
            str += "☆";
        }
        t.text = str;
    }

}
