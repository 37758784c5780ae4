/*
 * Records a particle effect frame by frame into a grid texture and saves it as a PNG under the
 * project's data folder. Capture, fired by the cheat key C or the context menu, picks the particle
 * system. CaptureSequence then points Camera at a temporary render texture, plays the effect at
 * quarter speed and calls TakeSnapShot once per cell at FPS intervals. IsCapturing blocks
 * overlapping captures until the sequence finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using System.IO;

public class SpritesheetMaker : MonoBehaviour
{
    public string FileName = "Art/Textures/DefaultFX";
    public Camera Camera;

    public RawImage FinalRaw;
    public RawImage FrameRaw;
    public int CellsX;
    public int CellsY;
    public int SizeX;
    public int SizeY;
    public float FPS = 0;
    public bool AutoDetectFPS = false;
    public ParticleSystem Particle;

    private RenderTexture Render;
    private Texture2D Final;

    private bool IsCapturing = false;

    private void Start()
    {
        CleanUpScene();
    }

    private static void CleanUpScene()
    {
        var ps = FindObjectsOfType<ParticleSystem>();
        foreach (ParticleSystem item in ps)
        {
            item.Stop(true);
            item.Clear(true);
        }
    }

    void Update()
    {
        if (App.CheatKeyDown(KeyCode.C))
            Capture();
    }

    [ContextMenu("Capture")]
    public void Capture()
    {
        if ( IsCapturing )
            return;
        // Capture works only in play mode, where coroutines and timeScale apply.
        if ( !Application.isPlaying )
            return;
        CleanUpScene();

        if ( Particle == null )
        {
            Particle = FindObjectOfType<ParticleSystem>();
            if ( Particle != null )
            {
                // Sub child particle systems don't really play well. 
                var parent = Particle.GetComponentInParent<ParticleSystem>();
                // GetComponentInParent also matches the object itself, so each pass restarts from
                // the transform's parent. The climb ends at the highest ancestor that has a
                // ParticleSystem.
                while (parent != null)
                {
                    Particle = parent;
                    parent = Particle.transform.parent != null ? Particle.transform.parent.GetComponentInParent<ParticleSystem>() : null;
                }
            }
        }
        if ( Particle == null )
            return;
        this.StartProfiledCoroutine("SpritesheetCapture", CaptureSequence());
    }

    private IEnumerator CaptureSequence()
    {
        Time.timeScale = 1;
        IsCapturing = true;
        FinalRaw.enabled = true;
        FrameRaw.enabled = true;

        Particle.Stop(true);
        Particle.Clear(true);

        // Math for auto detect FPS
        int totalFrames = CellsX * CellsY;
        if ( AutoDetectFPS )
        {
            float duration = 0;
            // Main module duration.
            duration = Particle.main.duration;
            // Spreads all cells over one main-module duration: a 4x4 grid is 16 frames, and a 2 s
            // duration gives FPS 8, one cell every 0.125 s.
            FPS = 1 / (duration / totalFrames);
        }

        // Initialize frame render; the previous capture's sheet is destroyed.
        Render = RenderTexture.GetTemporary(SizeX, SizeY);
        if ( Final != null )
            Destroy(Final);
        Final = new Texture2D(CellsX * SizeX, CellsY * SizeY);

        Debug.Log("Final format = " + Final.format);

        Camera.targetTexture = Render;

        FinalRaw.texture = Final;
        FrameRaw.texture = Render;

        yield return new WaitForSeconds(0.25f);
        // Time.time follows timeScale, so at 0.25 the 0.125 s gap between cells takes 0.5 s of
        // real time.
        Time.timeScale = 0.25f;
        Particle.Play(true);

        yield return null;

        for ( int i = 0; i < totalFrames; i++ )
        {
            float target = Time.time + 1 / FPS;
            TakeSnapShot(i);
            while ( Time.time < target )
            {
                yield return null;
            }
        }

        // revert
        Camera.targetTexture = null;
        RenderTexture.ReleaseTemporary(Render);
        Particle.Stop(true);
        Particle.Clear(true);

        // PNG save
        byte[] bytes = Final.EncodeToPNG();
        // With the default FileName, the editor writes DefaultFX.png under Art/Textures inside the
        // Assets folder.
        string path = System.IO.Path.Combine(Application.dataPath, FileName) + ".png";
        Debug.Log("Saving to " + path);
        File.WriteAllBytes(path, bytes);

        Time.timeScale = 1;
        IsCapturing = false;

        // FinalRaw stays enabled, so the finished sheet remains on screen.
        FrameRaw.enabled = false;
    }

    /// <summary>
    /// Copies the camera's render into cell i, filling left to right from the top row, because
    /// texture rows count up from the bottom. With CellsX 4, CellsY 2 and SizeX and SizeY 64, cell
    /// 0 lands at x 0, y 64, and cell 5 at x 64, y 0.
    /// </summary>
    private void TakeSnapShot(int i)
    {
        RenderTexture lastActive = RenderTexture.active;

        RenderTexture.active = Render;

        // Copy the screen into our cell
        Final.ReadPixels(new Rect(0, 0, SizeX, SizeY), (i % CellsX) * SizeX, (CellsY - 1) * SizeY - (i / CellsX) * SizeY);

        // Applying after every cell lets FinalRaw show the sheet as it fills.
        Final.Apply();

        RenderTexture.active = lastActive;
    }
}
