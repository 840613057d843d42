/*
 * Draws a line between two Spots as a curve on a sphere of radius _targetRadius centred on the
 * local origin, with an optional outward bulge, and drives two LineRenderer materials. Slot 0
 * carries the scrolling comet or dotted texture and slot 1 the permanent dashed line. SetState and
 * AnimateLine switch between them by tinting or offsetting their textures, and DOTween fades or
 * slides them over time. LineState is saved and loaded as JSON under the GameObject's name through
 * SaveAndLoadProxy.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof (LinkedLineNamer), typeof(LineRenderer))]
public class LinkedLine : MonoBehaviour
{
    private LineRenderer _lineRenderer;
    public Material materialInactive;
    public Material materialActive;
    /// <summary>
    /// Every vertex is pushed out to this distance from the origin before the arc bulge is applied.
    /// </summary>
    private float _targetRadius = 27.28f;
    public Comet comet;

    public Vector3[] _points;
    public float distance;
    public float arc;
    private bool _completed;
    public Spot from;
    public Spot to;
    /// <summary>
    /// Set by Connect so that Start does not rebuild a line that is already connected.
    /// </summary>
    public bool connected;
    private LineState lineState;

    // Use this for initialization
    void Awake () {
        _lineRenderer = GetComponent<LineRenderer>();
    }

    void Start ()
    {
        if (from != null && to != null && !connected)
        {
            Connect(from.transform.localPosition, to.transform.localPosition); 
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Only the dotted state scrolls; at 0.4 units per second the slot 0 texture moves left
        // without stopping.
        if (lineState == LineState.Dotted)
        {
            float offset = Time.time * 0.4f;
            _lineRenderer.materials[0].SetTextureOffset("_MainTex", new Vector2(-offset, 0));
        }
	}

    void SaveLine()
    {
        string lineData = JsonUtility.ToJson(lineState);
        SaveAndLoadProxy.Instance.Save(gameObject.name, lineData);
    }
    void LoadLine()
    {
        try
        {
            string lineData = SaveAndLoadProxy.Instance.Load(gameObject.name);
            lineState = JsonUtility.FromJson<LineState>(lineData);
            LineRenderer lineRenderer = GetComponent<LineRenderer>();

            // A loaded Dotted state shows half the dash texture (offset 0.5), and a loaded Solid
            // state shows all of it (offset 1).
            switch (lineState)
            {
                case LineState.Dotted:
                    lineRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(.5f , 0));
                    break;
                case LineState.Solid:
                    lineRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(1, 0));
                    break;
            }
        }
        catch (System.NullReferenceException)
        {
            Debug.LogWarning("No line data found for line: " + gameObject.name);
        }
    }

    [ContextMenu("Reconnect line")]
    public void Connect()
    {
        if (from != null && to != null)
        {
            Connect(from.transform.localPosition, to.transform.localPosition);
        }
    }

    public void Connect(Vector3 p1, Vector3 p2)
    {
        distance = Vector3.Distance(p1, p2); // Line Distance
        // For distance 3.7 this gives count 5, so countMinus1 is 4 and the interpolation steps are
        // 0, 0.25, 0.5, 0.75 and 1.
        int count = (int)distance / 1 + 2; // Number of vertices depends on the line length, 1 vertice per 1 unit plus 2 for start and end
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.SetVertexCount(count); // Set number of vertices
        float countMinus1 = count - 1;
        Vector3 direction = p2 - p1;
        _points = new Vector3[count];
        for (int i = 0; i < count; ++i)
        {
            Vector3 p = p1 + direction * (i / countMinus1);
            float length = Vector3.Distance(Vector3.zero, p);
            // With arc 0.1 and count 5, vertex 2 gets a multiplier of 1 + 0.1 × sin(0.4π) ≈ 1.095,
            // so it sits about 9.5% beyond the sphere.
            float arcMultiplier = 1 + arc * Mathf.Sin(Mathf.PI * i / count);
            // Dividing by length first normalises the point onto the sphere of radius
            // _targetRadius, and the multiplier then lifts it.
            p *= _targetRadius / length * arcMultiplier; // set radius and add arc heights
            _points[i] = p;
        }
        lineRenderer.SetPositions(_points);
        lineRenderer.material = materialInactive;
        // The texture repeats twice per unit of straight-line distance, so dashes keep the same
        // spacing on long and short lines.
        lineRenderer.materials[0].mainTextureScale = new Vector2(distance * 2f , 1);
        connected = true;
    }

    public void SetState(bool completed)
    {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        // The comet is hidden in both branches, so SetState needs comet to be assigned.
        comet.gameObject.SetActive(false);
        _completed = completed;
        if (completed)
        {
            // activate dashed permanent line
            lineRenderer.materials[0].SetColor("_TintColor", new Color(1f, 1f, 1f, 0));
            lineRenderer.materials[1].SetColor("_TintColor", new Color(1f, 1f, 1f, 1f));  // change the alpha component
            lineRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(.5f, 0)); // one dash texture has 0.5f x-offset
        }
        else
        {
            // activate comet animation and pulsing arc
            lineRenderer.materials[0].SetColor("_TintColor", new Color(1f, 1f, 1f, .2f)); // change the alpha component
            lineRenderer.materials[0].mainTextureScale = new Vector2(distance * 2f, 1); // Comet animation texture Scale
            lineRenderer.materials[1].SetColor("_TintColor", new Color(1f, 1f, 1f, 0)); // change the alpha component
        }
    }

    public void FadeIn(float duration)
    {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        // DOColor tweens the start and end colours together from transparent to white.
        lineRenderer.DOColor(new Color2(Color.clear, Color.clear), new Color2(Color.white, Color.white), duration);
    }

    public void FadeOut(float duration)
    {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.DOColor(new Color2(Color.white, Color.white), new Color2(Color.clear, Color.clear), duration);
    }

    public void AnimateLine(float duration, float delay) {

        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.materials[0].mainTextureScale = new Vector2(distance * 2f, 1); // Comet animation texture Scale
        lineRenderer.materials[1].SetColor("_TintColor", new Color(1f, 1f, 1f, 1f)); // Permanent Line Material
        lineRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(.5f, 0)); // one dash texture has 0.5f x-offset
        // The dash slides from offset 0.5 to 1 over duration, which matches the Solid state that
        // LoadLine restores.
        lineRenderer.materials[1].DOOffset(new Vector2(1, 0), duration).SetDelay(delay);
    }

    public void LineComplete()
    {
        lineState = LineState.Solid;
        // A zero duration and delay make the dash jump straight to its finished offset.
        AnimateLine(0, 0);
    }
}
