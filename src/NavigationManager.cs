/*
 * Decides which registered window and dialog are visible; elements come from the inspector array
 * and are keyed by GameObject name. Single mode keeps one current window and swaps it. Other modes
 * keep windows on a stack, where Navigate pushes and GoBack pops. At most one dialog is shown over
 * the window at a time. The Escape key closes the dialog, otherwise goes back, and otherwise opens
 * the quit dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class NavigationManager : MonoBehaviour {
    public bool showQuitDialog = true;
    public bool animate;
    public NavigationType type;
    public string windowNameLanding;
    public string dialogNameQuit;
    public string sfxNameNavigateBack;
    public NavigationElement[] navigationElements;

    private readonly string cappedIdNavigateBack = "cappedIdNavigateBack";
    Dictionary<string, NavigationElement> registeredElements = new Dictionary<string, NavigationElement>();
    Stack<NavigationElement> navigationStack = new Stack<NavigationElement>();
    NavigationElement currentDialog;
    NavigationElement currentWindow;

    #region MonoBehaviour

    /// <summary>
    /// The scene named "Menu" forces animation on before registration, because Register reads
    /// animate only once. Two elements with the same name make Dictionary.Add throw.
    /// </summary>
    void Awake() {
        if (Application.loadedLevelName == "Menu") {
            animate = true;
        }

        foreach (var navigationElement in navigationElements) {
            registeredElements.Add(navigationElement.name, navigationElement);
            navigationElement.Register(this, animate);
        }
    }

    /// <summary>
    /// Start runs after all Awake calls, so every element is registered before the landing window
    /// opens.
    /// </summary>
    void Start() {
        if (!string.IsNullOrEmpty(windowNameLanding)) {
            Navigate(windowNameLanding);
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // try to close a dialog
            if (IsDialogOpen()) {
                // All three Escape branches share one cap id for the back sound.
                SoundManager.PlayCappedSFX(SoundManager.Load(sfxNameNavigateBack), cappedIdNavigateBack, float.MaxValue, float.MaxValue);
                CloseCurrentDialog();
            }
            // try to go back
            else if (CanGoBack()) {
                SoundManager.PlayCappedSFX(SoundManager.Load(sfxNameNavigateBack), cappedIdNavigateBack, float.MaxValue, float.MaxValue);
                GoBack();
            }
            // quit
            else {
                if (!string.IsNullOrEmpty(dialogNameQuit) && showQuitDialog) {
                    SoundManager.PlayCappedSFX(SoundManager.Load(sfxNameNavigateBack), cappedIdNavigateBack, float.MaxValue, float.MaxValue);
                    ShowDialog(dialogNameQuit);
                }
            }
        }
    }

    #endregion

    #region Public

    /// <summary>
    /// A null or empty name means go back. The call returns early for an unknown name, or for a
    /// back request when CanGoBack is false. For example, with stack [A, B], a back request pops B,
    /// hides it, then peeks A and shows it without pushing.
    /// </summary>
    public void Navigate(string name, params object[] args) {
        // navigate forward
        bool forward = !string.IsNullOrEmpty(name);

        // invalid navigation
        if ((forward && !registeredElements.ContainsKey(name)) || (!forward && !CanGoBack())) return;

        // On the first navigation there is nothing to hide: currentWindow is null in Single mode,
        // and Peek on an empty stack throws. The catch lets the show step still run.
        try {
            // find hide element
            NavigationElement hideElement = null;
            if (type == NavigationType.Single) {
                hideElement = currentWindow;
            }
            else {
                hideElement = forward ? navigationStack.Peek() : navigationStack.Pop();
            }

            // close it
            if (animate) {
                hideElement.Animate(false);
            }
            else {
                hideElement.gameObject.SetActive(false);
            }
            hideElement.OnNavigatedFrom();
        }
        catch (System.Exception) {
        }

        // find show element
        NavigationElement showElement = null;
        if (type == NavigationType.Single) {
            showElement = registeredElements[name];
        }
        else {
            showElement = forward ? registeredElements[name] : navigationStack.Peek();
        }

        // open it
        if (animate) {
            showElement.Animate(true);
        }
        else {
            showElement.gameObject.SetActive(true);
        }
        showElement.OnNavigatedTo(args);

        // updated stack
        if (forward) {
            if (type == NavigationType.Single) {
                currentWindow = showElement;
            }
            else {
                navigationStack.Push(showElement);
            }
        }
    }

    /// <summary>
    /// At least two windows are required, so the bottom window can never be popped.
    /// </summary>
    public bool CanGoBack() {
        if (type == NavigationType.Single) return false;
        return navigationStack != null ? navigationStack.Count > 1 : false;
    }

    public void GoBack() {
        Navigate(null);
    }

    public NavigationElement GetCurrentWindow() {
        if (type == NavigationType.Single) return currentWindow;
        // Peek throws if nothing has been navigated to yet.
        return navigationStack != null ? navigationStack.Peek() : null;
    }

    public NavigationElement GetWindow(string name) {
        return registeredElements.ContainsKey(name) ? registeredElements[name] : null;
    }

    /// <summary>
    /// Ignored while a dialog is open or for an unknown name. Dialogs never enter the stack, so the
    /// current window stays shown underneath.
    /// </summary>
    public void ShowDialog(string name, params object[] args) {
        if (IsDialogOpen() || !registeredElements.ContainsKey(name)) return;

        currentDialog = registeredElements[name];
        if (animate) {
            currentDialog.Animate(true);
        }
        else {
            currentDialog.gameObject.SetActive(true);
        }

        currentDialog.OnNavigatedTo(args);
    }

    public void CloseCurrentDialog() {
        if (!IsDialogOpen()) return;

        if (animate) {
            currentDialog.Animate(false);
        }
        else {
            currentDialog.gameObject.SetActive(false);
        }
        
        currentDialog.OnNavigatedFrom();
        // Clearing the field makes IsDialogOpen false, so another dialog can be shown.
        currentDialog = null;
    }

    public bool IsDialogOpen() {
        return currentDialog != null;
    }

    #endregion
}
