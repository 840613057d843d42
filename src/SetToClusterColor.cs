/*
 * Tints this object's Image with the current spot's cluster colour at start and, when a gradient
 * material is set, makes that gradient run from magenta to the same colour.
 */
using UnityEngine; 
using UnityEngine.UI;

public class SetToClusterColor : MonoBehaviour
{
    public Material gradientMaterial;

    void Start()
    {
        var color = ClusterManager.Instance.GetTableColorOfClusterId(Singleton<MatchManager>.Instance.CurrentSpot.clusterId);
        // An object named exactly TableColor takes the sea colour instead of the table colour.
        if (gameObject.name == "TableColor")
            color = ClusterManager.Instance.GetSeaColorOfClusterId(Singleton<MatchManager>.Instance.CurrentSpot.clusterId);
        transform.GetComponent<Image>().color = color;
        if (gradientMaterial != null)
        {
            gradientMaterial.SetColor("_Color", Color.magenta);
            gradientMaterial.SetColor("_Color2", color);
        }
    }

    void Update()
    {

    }
}
