/*
 * Steps a row of toggles up or down and reports the float for the new step. Progress N switches on
 * the first N toggles and maps to values[N].
 */
using UnityEngine;
using UnityEngine.UI;

public class IncrementalProgressBar : MonoBehaviour {
    public Toggle[] progressIndicators;
    public float[] values;

    public event System.Action<float> ValueChanged;

    private int progress;

    /// <summary>
    /// If no entry approximately equals value, progress keeps its previous value, which starts at
    /// 0.
    /// </summary>
    public void Initialize(float value) {
        // find out progress by matching
        for(int i = 0; i < values.Length; i++) {
            if (Mathf.Approximately(value, values[i])) {
                progress = i;
                break;
            }
        }

        UpdateUI();
    }

    public int GetMax() {
        return progressIndicators != null ? progressIndicators.Length : 0;
    }

    /// <summary>
    /// A step is accepted if the result lies in 0..indicator count. Because progress can equal that
    /// count, values needs one more entry than progressIndicators.
    /// </summary>
    public void OnValueChanged(int change) {
        int newProgress = progress + change;
        
        // avoid invalid progress
        if (newProgress < 0 || newProgress > GetMax()) return;

        progress = newProgress;
        UpdateUI();

        if (ValueChanged != null) {
            ValueChanged(values[progress]);
        }
    }

    private void UpdateUI() {
        for(int i = 0; i < GetMax(); i++) {
            progressIndicators[i].isOn = i < progress;
        }
    }
}
