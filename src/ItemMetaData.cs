/*
 * Plain record for one catalogue entry filled by the XML reader; price stays a string until
 * buying, and an image value of "0" makes equipping skip that sprite.
 */
using UnityEngine;

public class ItemMetaData {
    public string ID;
    public string name;
    public string price;
    public int charisma;
    public string iconImg;
    public string equipImg_w;
    public string equipImg_m;
    public string equipImg_m2;
    public string bodyPart;
}
