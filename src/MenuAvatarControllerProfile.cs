/*
 * Shows one grid cell, either as a country flag on a ball with its line or as a single full image.
 * setCountry chooses between the two for each country, while setTexture always uses the full-image
 * slot, as MenuAvatarController does for decoration icons.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * CONTROLLER CLASS: Individual avatar
 */
public class MenuAvatarControllerProfile : MonoBehaviour
{
    public GameObject lockIcon;
    public GameObject ball;
    public GameObject line;
    public RawImage flag;
    public RawImage uniqueProfile;

    public void setCountry(CountryData country)
    {
        // A country with its own profile image shows that image in place of the flag ball.
        if (country.uniqueProfile)
        {
            uniqueProfile.gameObject.SetActive(true);
            uniqueProfile.texture = country.uniqueProfile;
            ball.SetActive(false);
            line.SetActive(false);
        }
        else
        {
            uniqueProfile.gameObject.SetActive(false);
            flag.texture = country.getTexture();
            ball.SetActive(true);
            line.SetActive(true);
        }
    }

    public void setTexture(Texture2D texture)
    {
        uniqueProfile.gameObject.SetActive(true);
        uniqueProfile.texture = texture;
        ball.SetActive(false);
        line.SetActive(false);
    }

}
