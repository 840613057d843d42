/*
 * Renders cameras into off-screen RenderTextures at fixed high resolutions, writes each frame as a
 * PNG into a desktop folder and opens the file. SaveScreenshot renders only gameCam, while
 * SaveScreenShotWithMultipleCameras renders every camera in allCameras into one shared texture in
 * array order, so later cameras draw over earlier ones. ScreenShotName numbers the files by
 * counting those already in the folder. The TakeScreenshots coroutine takes one shot of each kind
 * at the 16:9 size.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
    /// <summary>
    /// 2208 by 1242 is 16:9; 2732 by 2048 is close to 4:3.
    /// </summary>
    public int resWidth16by9 = 2208; 
    public int resHeight16by9 = 1242;

    public int resWidth4by3 = 2732;
    public int resHeight4by3 = 2048;

    public Camera gameCam;
    public Camera[] allCameras;
    
    private bool takeHiResShot = false;
    
    private void Update()
    {
        
        
    }

    private IEnumerator TakeScreenshots()
    {
        // Both calls pass false, so both shots use the 16:9 size.
        SaveScreenshot(false);
        
        SaveScreenShotWithMultipleCameras(false);

        yield return new WaitForSeconds(0.1f);
    }
    

    public static string ScreenShotName(int width, int height)
    {
        //Put name of windows here!
        string userName = "DevUser";
        string folder = "C:\\Users\\"+ userName +"\\Desktop\\PokerWorldScreenshots\\";

        // Directory.GetFiles throws if the folder does not exist. With 4 files present and a 2208
        // by 1242 shot, the name ends in "screen5_2208x1242.png".
        int amountOfFilesInFolder = Directory.GetFiles(folder).Length;

        return string.Format("{0}/screen" + (amountOfFilesInFolder + 1) + "_{1}x{2}.png", folder,
            width, height);
    }

    private void SaveScreenshot(bool aspect4by3)
    {
        int width = 0;
        int height = 0;

        if (aspect4by3)
        {
            width = resWidth4by3; 
            height = resHeight4by3;
        }
        else
        {
            width = resWidth16by9;
            height = resHeight16by9;
        }
        
        // The 24-bit depth buffer lets the camera depth-test while rendering off-screen.
        RenderTexture rt = new RenderTexture(width, height, 24);
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.ARGB32, false);
        
        gameCam.targetTexture = rt;
        gameCam.Render();

        // ReadPixels copies from the active RenderTexture, so rt must be active before the read.
        RenderTexture.active = rt;

        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        // Clearing both makes the camera render to the screen again and leaves nothing pointing at
        // the texture destroyed next.
        gameCam.targetTexture = null;
        RenderTexture.active = null;

        Destroy(rt);
        
        byte[] bytes = screenShot.EncodeToPNG();
        string fileName = ScreenShotName(width, height);
        File.WriteAllBytes(fileName, bytes);
        
        Debug.Log(string.Format("Took screenshot to: {0}", fileName));
        
        // Given a file path, OpenURL opens the saved PNG with the system's default handler.
        Application.OpenURL(fileName);

        takeHiResShot = false;
    }

    private void SaveScreenShotWithMultipleCameras(bool aspect4by3)
    {
        int width = 0;
        int height = 0;

        if (aspect4by3)
        {
            width = resWidth4by3; 
            height = resHeight4by3;
        }
        else
        {
            width = resWidth16by9;
            height = resHeight16by9;
        }
        
        // An empty array only logs a warning, and no file is written.
        if (allCameras.Length == 0)
        {
            Debug.LogWarning("No camera's assigned for combined screenshot");
            return;
        }

        RenderTexture rt = new RenderTexture(width, height, 24);
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.ARGB32, false);

        // Switches the window to the capture size in windowed mode; nothing here restores the old
        // resolution.
        Screen.SetResolution(width, height, false);

        for (int i = 0; i < allCameras.Length; i++)
        {
            Camera camera = allCameras[i];

            // Each camera's own target is saved and restored after rendering, so a camera that
            // renders to a texture keeps doing so.
            RenderTexture renderTexture = camera.targetTexture;
            
            camera.targetTexture = rt;
            camera.Render();

            camera.targetTexture = renderTexture;
        }
        
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, screenShot.width, screenShot.height), 0, 0);
        RenderTexture.active = null;
        
        Destroy(rt);

        for (int i = 0; i < allCameras.Length; i++)
        {
           // ResetAspect makes each camera derive its aspect from its current screen or target
           // again.
           allCameras[i].ResetAspect();
        }
        
        byte[] bytes = screenShot.EncodeToPNG();
        string fileName = ScreenShotName(width, height);
        File.WriteAllBytes(fileName, bytes);
        
        Debug.Log(string.Format("Took screenshot to: {0}", fileName));
        
        Application.OpenURL(fileName);
    }
}
