/*
 * NPC with a separate scar layer: expressions load into the face part by faceName plus number, and
 * Scar puts the scarName sprite into the scar part.
 */
using UnityEngine;

public class NPCCharacterScar : Character {
	public enum PART { body = 0, face = 1, scar = 2 };
	const string resPath = "Character/npc/";
	
	public string faceName = string.Empty;
	public string scarName = string.Empty;
	
	
	public override bool setFace (int faceNum)
	{
		if(!base.setFace (faceNum))return false;
		
		if(faceName!=string.Empty)
		{
			int faceNum2 = faceNum+1;
			string facePath =  faceName+faceNum2;
			
			// A face name equal to scarName is skipped, so that image stays only in the scar layer
			// and the current face is kept.
			if(facePath!=scarName)
			{
				string src = string.Format("{0}{1}{2}",resPath,faceName,faceNum2);
				
				parts[(int)NPCCharacterScar.PART.face].sprite2D =  bundle.LoadAsset<Sprite>  (facePath + ".png");
				if(parts[(int)NPCCharacterScar.PART.face].sprite2D!=null) parts[(int)NPCCharacterScar.PART.face].MakePixelPerfect();
			}
		}
        return true;
	}
	public override void Scar (int num)
	{
		// num is only passed to base; the sprite always comes from scarName.
		base.Scar(num);
		string src = string.Format("{0}{1}",resPath,scarName);
		
		parts[(int)NPCCharacterScar.PART.scar].sprite2D =  bundle.LoadAsset<Sprite>  (scarName + ".png");
	}
}
