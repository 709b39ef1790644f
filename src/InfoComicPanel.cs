/*
 * Pages through one comic's sprites. show resets the page to the first image and activates the
 * panel. The previous and next taps stop at either end of the array, and close only hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// In-game instruction comic for a crisis, paged with next/previous and closed with close.
/// </summary>
public class InfoComicPanel : MonoBehaviour
{
    [Serializable]
    public class Data
    {
        public string title;
        public Sprite[] images;
    }

    public Image image;
    public Text title;

    Data current;
    int currentImage;

    public void show(Data data)
    {
        current = data;
        currentImage = 0;
        title.text = data.title;
        gameObject.SetActive(true);
        updateDisplay();
    }

    void updateDisplay()
    {
        // With no images the sprite is cleared, and onNextTap keeps the index at 0 because Length
        // - 1 is -1.
        image.sprite = current.images.Length == 0 ? null : current.images[currentImage];
    }

    public void onPreviousTap()
    {
        if (currentImage > 0)
        {
            currentImage--;
        }
        updateDisplay();
    }

    public void onNextTap()
    {
        if (currentImage < current.images.Length - 1)
        {
            currentImage++;
        }
        updateDisplay();
    }

    public void onCloseTap()
    {
        gameObject.SetActive(false);
    }
}
