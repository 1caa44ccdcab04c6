/*
 * Holds an icon, title and description widgets, plus a click URL string.
 */
using UnityEngine;

public class GameInfoPanel : MonoBehaviour
{
    public UITexture icon;
    public UILabel title;
    public UILabel description;
    
    public string clickURL;
}
