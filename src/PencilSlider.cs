/*
 * Tints the image along the colour list by its fill amount: each of colours.Count equal bands
 * blends one colour into the next. The list needs at least two colours.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PencilSlider : MonoBehaviour {
    public List<Color> colors = new List<Color>();
    public Image image;

    void Start() {
        image.color = colors[colors.Count -1];
    }

    void OnRenderObject() {
        float avg = 1f / colors.Count;
        int a = (int)(image.fillAmount / avg);        
        // With 3 colours and fill 0.5, a is 1, so the colour is halfway from colors[1] to
        // colors[2]. Higher bands are clamped, so the last colour is reached at two thirds.
        a = (a >= colors.Count - 1) ? colors.Count - 2 : a;
        int b = a + 1;
        Color color = Color.Lerp(colors[a], colors[b], (image.fillAmount - a * avg) / avg);

        image.color = color;
    }
}
