/*
 * Each call flips the assigned object's active state; nothing happens when no object is assigned.
 */
using UnityEngine;


public class AmbientCharacters : MonoBehaviour
{
    [SerializeField]
    private GameObject ambientCharacters;

    public void ToggleCharacters()
    {
        if (ambientCharacters != null)
        {
            ambientCharacters.SetActive(!ambientCharacters.activeSelf);
        }
    }
}
