/*
 * Colours an Image and/or Text on the same object with one of six palette colours of the cluster
 * that the current match spot belongs to. Start caches the manager, cluster id and components,
 * then GetColor picks the colour by the inspector enum and SetColor applies it with the inspector
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPokerColor : MonoBehaviour
{
    public enum Colors
    {
        Land,
        Sea,
        Halo,
        Spot,
        Table,
        PokerBackground
    }

    [Range(0f, 1f)]
    public float alpha = 1f;

    private Image _image;
    private Text _text;
    private ClusterManager _clusterManager;
    private ClusterID _clusterID;

    public Colors clusterColor;

    void Start()
    {
        _clusterManager = ClusterManager.Instance;
        // Requires MatchManager to already hold a CurrentSpot when this component starts.
        _clusterID = Singleton<MatchManager>.Instance.CurrentSpot.clusterId;
        _image = this.GetComponent<Image>();
        _text = this.GetComponent<Text>(); 
        this.GetColor();
    }

    private void GetColor()
    {
        Color color = new Color();

        switch (clusterColor)
        {
            case Colors.Land:
                color = _clusterManager.GetLandColorOfCluster(_clusterID);
                break;
            case Colors.Sea:
                color = _clusterManager.GetSeaColorOfClusterId(_clusterID);
                break;
            case Colors.Halo:
                color = _clusterManager.GetHaloColorOfClusterId(_clusterID);
                break;
            case Colors.Spot:
                color = _clusterManager.GetSpotColorOfClusterId(_clusterID);
                break;
            case Colors.Table:
                color = _clusterManager.GetTableColorOfClusterId(_clusterID);
                break;
            case Colors.PokerBackground:
                color = _clusterManager.GetPokerBackgroundColorOfClusterId(_clusterID);
                break;
            default:
                // Reached only by a value outside the six named members.
                color = Color.white;
                break;
        }

        this.SetColor(color);

    }

    private void SetColor(Color color)
    {
        // Only the RGB of the cluster colour is kept and alpha always comes from the 0-1 field, so
        // alpha 0.5 gives a half-transparent tint; a missing component is skipped.
        if (_image != null) _image.color = new Color(color.r, color.g, color.b, alpha);
        if (_text != null) _text.color = new Color(color.r, color.g, color.b, alpha);
    }
}
