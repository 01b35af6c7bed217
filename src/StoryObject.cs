/*
 * Holds inspector references to the story screen's dialogue, name tag, backgrounds, phone,
 * character, choice, illustration, camera shake and effect objects, so other code can reach them
 * through one component. It has no behavior of its own.
 */
using UnityEngine;

public class StoryObject : MonoBehaviour {

    public DialogueManager Dialogue;
    public GameObject DialoguePanel;
    public GameObject nameTag;
    public UILabel nameTagLabel;
    public UILabel mentBoxLabel;

    public GameObject SkipBtn;

    public Animator bg;
    public UI2DSprite bg1;
    public UI2DSprite bg2;
    public PhoneAlarm ph_Alarm;
    public Phone phone;

    public StoryCharacter Character;
    public Choice choice;
    public Illust illust;

    public CameraShake camera;

    public GameObject Pow;
}
