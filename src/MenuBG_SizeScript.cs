/*
 * Scales the background sprite so its height matches the parent camera's pixel height and its
 * aspect ratio is kept; a 512x256 sprite under a 768-pixel camera gets k = 1/3 and becomes
 * 1536x768.
 */
using UnityEngine;

public class MenuBG_SizeScript : MonoBehaviour
{
	void Start()
	{
		PixelPerfectCamera cam = transform.parent.GetComponent<PixelPerfectCamera>();
		Sprite gameBackSprite = GetComponent<Sprite>();
		float sizeX = gameBackSprite.width;
		float sizeY = gameBackSprite.height;
		float k = sizeY / cam.camera.pixelHeight;
		sizeX /= k;
		sizeY /= k;
		gameBackSprite.SetSize(sizeX, sizeY);
	}
}
