/*
 * Panel for downloading a team logo or home or away kit from a typed URL; panelDownloading shows
 * while a download runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelDownload : MonoBehaviour {
    public enum DownloadType {
        Logo,
        Home,
        Away
    };

    public DownloadType type;
    public Text labelText;
    public InputField inputURL;
    public Button buttonAction;
    public GameObject panelDownloading;

    public void ShowDownloading(bool downloading)
        {
        panelDownloading.SetActive(downloading);
        }
}
