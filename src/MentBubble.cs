/*
 * Sizes a speech bubble background to fit its text, wrapping at MaxWidth unless only horizontal
 * growth is allowed.
 */
using UnityEngine;

public class MentBubble : MonoBehaviour {
    public bool OnlyHorizontal;

    public UISprite mentBg;
    public UILabel  mentLabel;
    public int      AddWidth;
    public int      AddHeight;
    public float    MaxWidth;
    
    public void setMent (string ment)
    {
        // The label first grows on one line so its natural width can be measured.
        mentLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

        //改變前先記住位置
        Vector3 bgPos = mentBg.transform.localPosition;

        mentLabel.text = ment;
        float width  = mentLabel.localSize.x;
        float height = mentLabel.localSize.y;

        // If it is too wide, the label switches to a fixed MaxWidth with growing height so the
        // text wraps; SetRect moves the label, so its position is put back.
        if (width > MaxWidth && !OnlyHorizontal) {
            Vector3 labelPos = mentLabel.transform.localPosition;
            mentLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            mentLabel.SetRect(0, 0, MaxWidth, 1);
            mentLabel.transform.localPosition = labelPos;

            width  = mentLabel.localSize.x;
            height = mentLabel.localSize.y;
        }
        // The background is the label size plus padding, and its position is restored after
        // SetRect.
        mentBg.SetRect(0, 0, width + AddWidth, height + AddHeight);
        mentBg.transform.localPosition = bgPos;
    }
    public float getBottomY ()
    {
        // Treats this object's y as the bubble's top and subtracts the background height.
        return transform.localPosition.y - mentBg.height;
    }
}
