/*
 * Collects downloaded textures and packs them into one atlas once the expected number has arrived.
 * Each DownloadedEvent call counts one arrival.
 */
using UnityEngine;
using System.Collections.Generic;

public class TexturePacker : MonoBehaviour {

    public int texturesDownloaded;
    public int maxTextures = 12;

    public Texture2D[] atlasTextures;
    public Rect[] rects;
    public Texture2D atlas;

    public List<Texture2D> textures = new List<Texture2D>();

    public void DownloadedEvent()
    {
        texturesDownloaded++;

        // Equality means packing happens once, on exactly the maxTextures-th call, e.g. the 12th.
        if(texturesDownloaded == maxTextures)
        {
            PackTexturesToAtlas();
        }
    }

    public void PackTexturesToAtlas()
    {
        print("packing");
        atlasTextures = textures.ToArray();
        atlas = new Texture2D(2048, 2048);
        rects = atlas.PackTextures(atlasTextures, 2, 2048, true);
    }
}
