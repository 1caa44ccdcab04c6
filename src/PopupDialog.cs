// Questionably helpful class.
using UnityEngine;
using System;
using System.Collections;

//! Class which maintains generic dialogs.
/*! Written to organize and simplify UI management for KEY_ITEM.
 * 
 * Adding this to an object essentially turns it into a drawer that holds dialog box information which can be quickly freed later.
 * */
public class PopupDialog : MonoBehaviour
{
    #region Customizable Ivars
    public GameObject animRoot;		//! Animations.
    public UILabel textLabel;		//! Body text field.
    public UILabel okLabel;			//! Text field for "OK" action key.
    public UILabel cancelLabel;     //! Text field for "cancel action" key.
    public GameObject okButton;     //! "OK" button. (for adjusting its location when cancel label is empty)
    public GameObject cancelButton; //! "cancel" button.
    #endregion

    #region Ivars
    /// <summary>
    /// Hide resets these to null, so a click after dismissal sends no message.
    /// </summary>
    private GameObject _eventReceiver;	//! Object to call when user clicks "OK" button.
    private string _eventOnOk;			//! Function event to call when user clicks "OK".
    private string _eventOnCancel;	    //! Function event to call when user clicks "cancel".
    #endregion
    
    #region Public Methods
    public bool hasReceiver()
    {
        return _eventReceiver != null;
    }
    #endregion

    #region Unity Methods
    void Start()
    {
        animRoot.GetComponent<Animation>().Play("Popup_default");
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Show and configure the dialog.
    /// </summary>
    /// <param name='keyOK'>
    /// Unlocalized key for OK button (set to null for no OK button).
    /// </param>
    /// <param name='keyCancel'>
    /// Unlocalized key for Cancel button (set to null for no Cancel button).
    /// </param>
    /// <param name='keyBody'>
    /// Unlocalized key for message body (set to null if message exists already).
    /// </param>
    /// <param name='eventReceiver'>
    /// Instance you would like to receive the action events in via SendMessage.
    /// </param>
    /// <param name='eventOnOk'>
    /// Method to call on eventReceiver if OK is selected.
    /// </param>
    /// <param name='eventOnCancel'>
    /// Method to call on eventReceiver if Cancel is selected.
    /// </param>
    public void Show(string keyOK, string keyCancel, string keyBody, GameObject eventReceiver, string eventOnOk, string eventOnCancel)
    {
        _eventReceiver = eventReceiver;
        _eventOnOk = eventOnOk;
        _eventOnCancel = eventOnCancel;

        // A null keyBody keeps the label's current text.
        if (keyBody != null)
        {
            textLabel.text = Language.Get(keyBody);
        }
        
        if (keyOK != null)
        {
            okLabel.text = Language.Get(keyOK);
        }
        else
        {
            okLabel.text = string.Empty;
        }
        
        // With a cancel button the OK button moves to local x = 61; without one it is centered at
        // 0.
        if (keyCancel != null)
        {
            cancelLabel.text = Language.Get(keyCancel);
            Vector3 pos = okButton.transform.localPosition;
            pos.x = 61.0f;
            okButton.transform.localPosition = pos;
        }
        else
        {
            Vector3 pos = okButton.transform.localPosition;
            pos.x = 0.0f;
            okButton.transform.localPosition = pos;

            cancelLabel.text = string.Empty;
        }
        
        // SetActiveRecursively(true) also enables both buttons. They are then hidden again when
        // their label is empty, which also happens if a key's text resolves to empty.
        gameObject.SetActiveRecursively(true);
        okButton.SetActiveRecursively(okLabel.text != string.Empty);
        cancelButton.SetActiveRecursively(cancelLabel.text != string.Empty);
        
        // The coroutine starts only after activation, since StartCoroutine cannot run on an
        // inactive object.
        StartCoroutine( _Show() );
    }

    // Contrived to work around issue with mangled Animation display when not delaying 1 frame after root object becomes visible again.
    private IEnumerator _Show()
    {
        yield return null;
        animRoot.GetComponent<Animation>().Play("Popup_in");
    }

    /// <summary>
    /// Play dismissal animation and clear out all the things.
    /// </summary>
    public void Hide()
    {
        // This only plays the default animation; the object stays active.
        animRoot.GetComponent<Animation>().Play("Popup_default");
        _eventReceiver = null;
        _eventOnOk = null;
        _eventOnCancel = null;
    }

    /// <summary>
    /// If the user clicked OK button, call the OK method and then Hide() delegate.
    /// </summary>
    public void OnClickedOk()
    {
        if (_eventReceiver != null && _eventOnOk != null)
        {
            // The message goes out before Hide clears the fields. If the handler reopens this
            // dialog through Show, the Hide that follows clears the new receiver and events.
            _eventReceiver.SendMessage(_eventOnOk);
        }
        
        Hide();
    }

    /// <summary>
    /// If the user clicked Cancel button, call the Cancel method and then Hide() delegate.
    /// </summary>
    public void OnClickedCancel()
    {
        if (_eventReceiver != null && _eventOnCancel != null)
        {
            _eventReceiver.SendMessage(_eventOnCancel);
        }
        
        Hide();
    }
    #endregion
}
