/*
 * Fills a message row with an icon, a name and bubble text, and gives its bottom edge as the row's
 * local y plus the bubble's bottom offset; a row at -200 with a bubble bottom of -80 gives -280.
 */
using UnityEngine;


public class boyMessage : MonoBehaviour {

    public MentBubble message;
    public UISprite icon;
    public UILabel name;

    public void setBoyMessage(string iconName, string name, string message)
    {
        this.icon.spriteName = iconName;
        this.name.text = name;
        this.message.setMent(message);
    }

    public float getBottomY()
    {
        return this.transform.localPosition.y + message.getBottomY();
    }

}
