/*
 * Builds the card's look from one shader and several textures and puts the result on the
 * MeshRenderer. Init shows the face, tinted by suit, and FlipCard shows the front and back
 * textures; each call makes new Material instances and replaces the renderer's material array.
 */
using UnityEngine;

public class BlackjackCardImage : MonoBehaviour
{
    public bool debug = false;

    public Shader shader;

    public Texture cardFront;
    public Texture cardBack;
    public Texture[] suitSprites;
    public Texture[] valueSprites;

    Material[] materials;

    public Color red;
    public Color black;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	public void Init(int suit, int value)
    {
        Color suitColor = red;
        // Suits 0 and 3 are tinted black and every other suit index is red; suit also indexes
        // suitSprites and value indexes valueSprites.
        if (suit == 0 || suit == 3)
            suitColor = black;

        Material materialValue = new Material(shader);
        materialValue.color = suitColor;
        materialValue.mainTexture = valueSprites[value];

        Material materialSuit = new Material(shader);
        materialSuit.mainTexture = suitSprites[suit];

        Material materialFront = new Material(shader);
        materialFront.mainTexture = cardFront;

        materialSuit.color = suitColor;

        // The renderer applies materials by index to the mesh's submeshes, so this order (front,
        // value, suit) must match the card mesh.
        this.materials = new Material[3];
        materials[0] = materialFront;
        materials[1] = materialValue;
        materials[2] = materialSuit;

        GetComponent<MeshRenderer>().materials = materials;
    }

    public void FlipCard()
    {
        Material materialFront = new Material(shader);
        materialFront.mainTexture = cardFront;

        Material materialBack = new Material(shader);
        materialBack.mainTexture = cardBack;

        // Two slots instead of three, so the renderer draws only the front and back textures and
        // the value and suit layers disappear.
        this.materials = new Material[2];
        materials[0] = materialFront;
        materials[1] = materialBack;

        GetComponent<MeshRenderer>().materials = materials;
    }


    // Update is called once per frame
    void Update()
    {
		
	}
}
