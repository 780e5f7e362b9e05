/*
 * Builds a 2 x 2 black and white checkerboard texture and assigns it as the main texture of every
 * material on every active Renderer.
 */
using UnityEngine;

public class TextureCleaner
{ 
    private const int CHECKER_SIZE = 2;

    public static void Action()
    {
        // Создаём текстуру
        Texture2D texture = new Texture2D(CHECKER_SIZE, CHECKER_SIZE);

        // Заполняем её данными
        for(int y=0; y<CHECKER_SIZE; ++y)
        {
            for(int x=0; x<CHECKER_SIZE; ++x)
            {
                // Нечёт-чёт
                Color color = ((x + y) & 1) != 0 ? Color.white : Color.black;

                // Example: (0,0) and (1,1) have even sums and are black; (1,0) and (0,1) have odd
                // sums and are white.
                texture.SetPixel(x, y, color);
            }
        }

        // Apply uploads the SetPixel changes; until it runs, the texture in use does not show
        // them.
        texture.Apply();

        // Заменяем все текстуры на сцене
        Renderer[] renderers = Object.FindObjectsOfType(typeof(Renderer)) as Renderer[];
        foreach (Renderer renderer in renderers)
        {
            foreach (Material material in renderer.materials)
            {
                material.mainTexture = texture;
            }
        }
    }
}
