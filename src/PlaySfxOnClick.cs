/*
 * Plays a named sound when clicked; every instance shares one cap id.
 */
using UnityEngine;

public class PlaySfxOnClick : MonoBehaviour {
    public string sfxClipName;

    readonly string cappedIdClick = "cappedIdClick";

    public void OnClickEvent() {
        SoundManager.PlayCappedSFX(SoundManager.Load(sfxClipName), cappedIdClick, float.MaxValue, float.MaxValue);
    }
}
