// Displays information regarding zombie description and trivia.
using UnityEngine;

public class PopupZombieInfo : MonoBehaviour
{
    public GameObject ZombieObjectsCamera;
    public GameObject DialogRoot;

    public GameObject zombieRoot;
    public GameObject zombieCreeper;
    public GameObject zombieChunker;
    public GameObject zombieScreamer;
    public GameObject zombieHammer;
    public GameObject zombieLurker;
    public GameObject zombieLunger;

    public UILabel headerLabel;
    public UILabel zombieNameLabel;
    public UILabel bodyTextLabel;
    
    /// <summary>
    /// PauseMenu.ShowZombiePopup sets this before calling Show; Hide calls back into it, so it must
    /// be assigned before Hide runs.
    /// </summary>
    public PauseMenu pauseControl;
    
    private string _zombieType;
    /// <summary>
    /// The zombie model chosen by Show; ShowZombie activates only this object.
    /// </summary>
    private GameObject _zombie;
    
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start ()
    {
        // Starts with the zombie camera and all models off, so nothing appears until Show's
        // delayed reveal.
        HideAllZombies();
        headerLabel.text = Language.Get("KEY_ZOMBIEINFOHEADER");
    }
    
    private void ShowZombie()
    {
        // The camera turns on even when _zombie is null. An unmatched type in Show leaves _zombie
        // at its previous value, which is null before any type has matched.
        ZombieObjectsCamera.active = true;
        
        if (_zombie != null)
        {
            _zombie.SetActiveRecursively(true);
        }
    }

    private void HideAllZombies()
    {
        ZombieObjectsCamera.active = false;
        // Deactivating the shared root together with its children hides every model in one call.
        zombieRoot.SetActiveRecursively(false);
    }

    public void Show(string zombieType)
    {
        _zombieType = zombieType;
        
        // Each type name maps to a fixed group of localisation keys. An unmatched name changes
        // neither the labels nor _zombie, but the dialog still opens.
        switch (zombieType) {
        case "Creeper":
            _zombie = zombieCreeper;
            zombieNameLabel.text = Language.Get("KEY_CRAIG");
            bodyTextLabel.text = Language.Get("KEY_CRAIG_DESC_1") + "\n\n"
                + Language.Get("KEY_CRAIG_DESC_2") + "\n\n"
                + Language.Get("KEY_CRAIG_DESC_3") + "\n\n"
                + Language.Get("KEY_CRAIG_DESC_4");
            break;
        case "Chunker":
            _zombie = zombieChunker;
            zombieNameLabel.text = Language.Get("KEY_CHARLIE");
            bodyTextLabel.text = Language.Get("KEY_CHARLIE_DESC_1") + "\n\n"
                + Language.Get("KEY_CHARLIE_DESC_2") + "\n\n"
                + Language.Get("KEY_CHARLIE_DESC_3") + "\n\n"
                + Language.Get("KEY_CHARLIE_DESC_4");
            break;
        case "Screamer":
            _zombie = zombieScreamer;
            zombieNameLabel.text = Language.Get("KEY_SALLY");
            bodyTextLabel.text = Language.Get("KEY_SALLY_DESC_1") + "\n\n"
                + Language.Get("KEY_SALLY_DESC_2") + "\n\n"
                + Language.Get("KEY_SALLY_DESC_3") + "\n\n"
                + Language.Get("KEY_SALLY_DESC_4");
            break;
        case "Hammer":
            _zombie = zombieHammer;
            zombieNameLabel.text = Language.Get("KEY_HARVEY");
            bodyTextLabel.text = Language.Get("KEY_HARVEY_DESC_1") + "\n\n"
                + Language.Get("KEY_HARVEY_DESC_2") + "\n\n"
                + Language.Get("KEY_HARVEY_DESC_3") + "\n\n"
                + Language.Get("KEY_HARVEY_DESC_4");
            // SetScale is called only for Hammer and Lurker; the other cases leave the label at
            // whatever scale it already has.
            bodyTextLabel.SetScale(24.0f);
            break;
        case "Lurker":
            _zombie = zombieLurker;
            zombieNameLabel.text = Language.Get("KEY_LUCY");
            bodyTextLabel.text = Language.Get("KEY_LUCY_DESC_1") + "\n\n"
                + Language.Get("KEY_LUCY_DESC_2") + "\n\n"
                + Language.Get("KEY_LUCY_DESC_3") + "\n\n"
                + Language.Get("KEY_LUCY_DESC_4");
            bodyTextLabel.SetScale(26.0f);
            break;
        case "Lunger":
            _zombie = zombieLunger;
            zombieNameLabel.text = Language.Get("KEY_LEROY");
            bodyTextLabel.text = Language.Get("KEY_LEROY_DESC_1") + "\n\n"
                + Language.Get("KEY_LEROY_DESC_2") + "\n\n"
                + Language.Get("KEY_LEROY_DESC_3") + "\n\n"
                + Language.Get("KEY_LEROY_DESC_4");
            break;
        }

        DialogRoot.SetActiveRecursively(true);
        DialogRoot.GetComponent<Animation>().Play("popup_zombie_in");

        // The model appears 0.75 seconds after the dialog's opening animation starts.
        this.Invoke("ShowZombie", 0.75f);
    }

    public void Hide()
    {
        // Notifies PauseMenu first, which restores its timers and hidden objects and raises its
        // dismissal event.
        pauseControl.OnZombiePopupHide();
        // Cancelling the pending reveal stops a quick close from showing the model after the
        // dialog is gone.
        CancelInvoke("ShowZombie");
        HideAllZombies();
        DialogRoot.SetActiveRecursively(false);
    }
}
