/// <summary>
/// The kind of widget an item's image is shown with: an atlas sprite (UISprite) or a single
/// sprite (UI2DSprite).
/// </summary>
public enum ImageType {
	UISprite,
	UI2dSprite
}
