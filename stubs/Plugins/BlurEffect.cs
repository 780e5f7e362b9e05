// Stand-in for the Standard Assets blur image effect: an image effect that has nothing to draw (the engine renders nothing).
public class BlurEffect : ImageEffectBase
{
}
