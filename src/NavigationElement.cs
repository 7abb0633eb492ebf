/*
 * Base behaviour for a window or dialog that NavigationManager shows and hides. Register must run
 * first, because it caches the manager, the GameObject and the Animator and hashes the open
 * parameter name. Animate activates the object when opening and sets the Animator bool. When
 * closing, it deactivates the object either immediately or after the closed state has played.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class NavigationElement : MonoBehaviour {
    protected NavigationManager navigationManager;
    private Animator anim;
    private GameObject selfObject; // cached reference
    private int openParameterId;
    public string animParamOpen = "Open";
    public string animStateClosed = "Closed";

    public void Register(NavigationManager navigationManager, bool animate) {
        this.navigationManager = navigationManager;
        selfObject = gameObject;
        anim = GetComponent<Animator>();
        // Enabling the Animator follows the manager's animate flag.
        anim.enabled = animate;
        openParameterId = Animator.StringToHash(animParamOpen);
    }

    public void Animate(bool open) {
        if (open) {
            selfObject.SetActive(true);
        }

        anim.SetBool(openParameterId, open);

        if (!open) {
            // Do not deactivate when TimeScale is 0 due to coroutine frozen
            if (Time.timeScale > 0) {
                StartCoroutine(DelayedDeactivate());
            }
            else {
                selfObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Polls once per frame. When the Animator is out of transition and in the closed state, it
    /// waits that state's length and then deactivates the object. If the open bool becomes true
    /// again in the meantime, the loop ends and the object stays active.
    /// </summary>
    private IEnumerator DelayedDeactivate() {
        // Wait until we hit the "Closed" state
        bool closedStateReached = false;
        bool wantToClose = true;

        while (!closedStateReached && wantToClose) {
            if (!anim.IsInTransition(0)) {
                AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);
                closedStateReached = stateInfo.IsName(animStateClosed);
                if (closedStateReached) {
                    yield return new WaitForSeconds(stateInfo.length);
                }
            }

            wantToClose = !anim.GetBool(openParameterId);
            yield return new WaitForEndOfFrame();
        }

        if (wantToClose) {
            selfObject.SetActive(false);
        }
    }

    /// <summary>
    /// An open dialog is closed first; the window stack goes back only when no dialog is open.
    /// </summary>
    public void GoBack() {
        if (navigationManager.IsDialogOpen()) {
            navigationManager.CloseCurrentDialog();
        }
        else {
            navigationManager.GoBack();
        }
    }

    /// <summary>
    /// Hooks for subclasses. args holds whatever was passed to Navigate or ShowDialog.
    /// </summary>
    public virtual void OnNavigatedTo(params object[] args) {}

    public virtual void OnNavigatedFrom() {}
}
