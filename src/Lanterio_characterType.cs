/*
 * Tags a character object with its CharacterType, set in the Inspector.
 */
using UnityEngine;

public class Lanterio_characterType : MonoBehaviour
{
    public CharacterType thisCharacterType;
}
