/*
 * Sets up a level-select entry. A locked level gets a disabled button and no stars. An unlocked
 * level gets an enabled button and one visible star per earned star, up to three.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelItem : MonoBehaviour {
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public Button button;

    public void Initialize(int stars, bool unlocked) {
        if (unlocked) {
            button.interactable = true;
            star1.SetActive(stars >= 1);
            star2.SetActive(stars >= 2);
            star3.SetActive(stars >= 3);
        }
        else {
            button.interactable = false;
            star1.SetActive(false);
            star2.SetActive(false);
            star3.SetActive(false);
        }
    }
}
