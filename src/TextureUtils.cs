/*
 * Builds textures from encoded image bytes, optionally merging a separate alpha image into the
 * colour image with a hidden composer shader. CreateTexture2D decodes both byte arrays, and
 * CombineTexture2D blits them through the cached composer material into a temporary render
 * texture. The result is read back into a new ARGB32 texture, and the decoded inputs are then
 * destroyed. The composer material and a blank clearing texture are created once and reused.
 */
using TorviNex.Lang;
using UnityEngine;

public static class TextureUtils
{
    public static Texture2D CreateTexture2D(byte[] rgbData, byte[] alphaData, float scale = 1)
    {
        // Returns null with no colour bytes; without alpha bytes, the decoded RGB texture itself
        // is returned to the caller.
        if ( rgbData == null || rgbData.Length == 0 )
            return null;
        Texture2D rgbTexture = CreateTexture2D(rgbData, TextureFormat.RGB24);
        Texture2D finalTexture;
        
        if ( alphaData != null && alphaData.Length > 0 ) {
            Texture2D alphaTexture = CreateTexture2D(alphaData, TextureFormat.Alpha8);
            finalTexture = CombineTexture2D(rgbTexture, alphaTexture, scale);
            GameObjectUtils.Destroy(rgbTexture);
            GameObjectUtils.Destroy(alphaTexture);
        } else {
            finalTexture = rgbTexture;
        }

        return finalTexture;
    }

    public static Texture2D CombineTexture2D(Texture2D colour, Texture2D alpha, float scale = 1)
    {
        // The output size is rounded up, so a 101x50 colour image at scale 0.5 gives a 51x25
        // result.
        RenderTexture rtFinal = RenderTexture.GetTemporary(
            Mathf.CeilToInt(colour.width * scale), Mathf.CeilToInt(colour.height * scale), 0, RenderTextureFormat.ARGB32);

        RenderTexture lastActive = RenderTexture.active;
        RenderTexture.active = rtFinal;

        // Need to clear out the memory for Windows.
        Texture2D blankTexture = GetSharedBlankTexture();
        Graphics.Blit(blankTexture, rtFinal);
        Material composerMaterial = GetComposerMaterial();
        composerMaterial.SetTexture("_MainTex", colour);
        composerMaterial.SetTexture("_AlphaTex", alpha);

        Graphics.Blit(colour, rtFinal, composerMaterial);

        Texture2D finalTexture = new Texture2D(rtFinal.width, rtFinal.height, TextureFormat.ARGB32, mipChain:false);
        // The hideFlags keep the result out of saved scenes and builds. Apply(false, true) uploads
        // it and drops the CPU-side copy, so its pixels can no longer be read back.
        finalTexture.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
        finalTexture.ReadPixels(new Rect(0,0, rtFinal.width, rtFinal.height), 0, 0, false);

        finalTexture.wrapMode = TextureWrapMode.Clamp;
        finalTexture.Apply(false, true);
        // The previous active target is restored before the temporary texture is released.
        RenderTexture.active = lastActive;

        RenderTexture.ReleaseTemporary(rtFinal);

        return finalTexture;
    }
    
    private static Texture2D CreateTexture2D(byte[] data, TextureFormat format)
    {
        // LoadImage replaces the 1x1 size with the image's size. On failure only a log line is
        // written, and the texture is still returned.
        Texture2D texture = new Texture2D(1, 1, format, mipChain:false);

        bool isLoaded = texture.LoadImage(data);
        if ( !isLoaded ) Logger.LogCh("asset", "Invalid JPEG data");

        texture.wrapMode = TextureWrapMode.Clamp;
        return texture;
    }

    private static Texture2D blankTexture;

    private static Material composerMaterial;

    private static Material GetComposerMaterial()
    {
        if ( composerMaterial == null ) {
            composerMaterial = new Material(Shader.Find("Hidden/TorviNex/Composer"));
        }
        return composerMaterial;
    }

    /// <summary>
    /// Built once as a fully transparent 16x16 texture and shared by every caller, so any change to
    /// it affects all of them.
    /// </summary>
    public static Texture2D GetSharedBlankTexture()
    {
        if ( blankTexture == null ) {
            blankTexture = new Texture2D(16, 16);
            Color32[] blanks = new Color32[16 * 16];
            Color32 blankColor32 = new Color32(1, 1, 1, 0);
            for ( int i = blanks.Length - 1; i >= 0; i-- ) {
                blanks[i] = blankColor32;
            }
            blankTexture.SetPixels32(blanks);
            blankTexture.Apply();
        }
        return blankTexture;
    }

    public static void UpdateCustomMaterial(Material material, Texture mask, Color color1, Color color2, Color color3)
    {
        material.SetTexture("_MaskTex", mask);
        material.SetColor("_Col1", color1);
        material.SetColor("_Col2", color2);
        material.SetColor("_Col3", color3);
    }
}
