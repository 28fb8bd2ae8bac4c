/*
 * Each frame, copies the current quality level and screen mode into the two dropdowns. Modes map
 * to the same 0/1/2 indices ChangeWindowedMode reads, and any other mode leaves the fullscreen
 * dropdown unchanged.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class OptionsLoad : MonoBehaviour
{
    public Dropdown graphicsQuality;
    public Dropdown fullscreenMode;

    // Update is called once per frame
    void Update()
    {
        graphicsQuality.value = QualitySettings.GetQualityLevel();

        switch (Screen.fullScreenMode)
        {
            case FullScreenMode.FullScreenWindow:
                fullscreenMode.value = 0;
                break;
            case FullScreenMode.ExclusiveFullScreen:
                fullscreenMode.value = 1;
                break;
            case FullScreenMode.Windowed:
                fullscreenMode.value = 2;
                break;
        }
    }
}
