/*
 * Gives a two-part NPC numbered expressions, loaded by name from the shared bundle.
 */
using UnityEngine;

public class NPCCharacter : Character {
	public enum PART { body = 0, face=1 };
	const string resPath = "Character/npc/";
	
	public string faceName = string.Empty;
	
	public override bool setFace (int faceNum)
	{
		if(!base.setFace (faceNum))return false;
		
		
		// Without a faceName the face is left unchanged. Example: faceName "npc_a_" with faceNum 0
		// loads "npc_a_1.png".
		if(faceName!=string.Empty)
		{
			int faceNum2 = faceNum+1;
			string facePath =  faceName+faceNum2;
			string src = string.Format("{0}{1}{2}",resPath,faceName,faceNum2);
			
			parts[(int)NPCCharacter.PART.face].sprite2D =  bundle.LoadAsset<Sprite>  (faceName+faceNum2 + ".png");
			if(parts[(int)NPCCharacter.PART.face].sprite2D!=null) parts[(int)NPCCharacter.PART.face].MakePixelPerfect();
		}
        return true;
	}
}
