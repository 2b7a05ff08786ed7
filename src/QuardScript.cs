/*
 * Turns a coloured square into a target that reacts when a piece of the same colour enters its
 * trigger. Awake tints the sprite, and Start caches the animator, the collider and the main
 * camera. OnTriggerEnter2D reads the entering object's colour from its MeshRenderer material or
 * its SpriteRenderer tint and compares it with myColor. On a match it plays Boom, reports one
 * match and disables its collider, so later pieces no longer trigger it.
 */
using UnityEngine;
#pragma warning disable 1591

public class QuardScript : MonoBehaviour {

    public Color myColor;

    private GameObject GameCamera;
    private bool FadeOut;
    private Transform myTransform;
    private Animator myAnimator;
    private Collider2D myColider;
    private float speed = 0.1f;
    // Use this for initialization
    void Awake () {
        this.gameObject.GetComponent<SpriteRenderer>().color = myColor;
    }

    void Start()
    {
        myTransform = this.gameObject.GetComponent<Transform>();
        myAnimator = this.gameObject.GetComponent<Animator>();
        GameCamera = Camera.main.gameObject;
        myColider = this.gameObject.GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update () {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<MeshRenderer>())
        {
            // Textured meshes, such as those SetOffsetinObj prepares, carry their colour in
            // _TintColor, while untextured meshes use _Color.
            if(other.GetComponent<MeshRenderer>().material.mainTexture)
            {
                if (other.GetComponent<MeshRenderer>().material.GetColor("_TintColor") == myColor)
                {
                    myAnimator.SetTrigger("Boom");
                    // The MainGameController must sit on the main camera's object for this lookup
                    // to find it.
                    GameCamera.GetComponent<MainGameController>().GoodStep(1);
                    myColider.enabled = false;
                    FadeOut = true;
                }
            } else
            {
                if (other.GetComponent<MeshRenderer>().material.GetColor("_Color") == myColor)
                {
                    myAnimator.SetTrigger("Boom");
                    GameCamera.GetComponent<MainGameController>().GoodStep(1);
                    myColider.enabled = false;
                    FadeOut = true;
                }
            }
        } else if (other.GetComponent<SpriteRenderer>())
        {
            if (other.GetComponent<SpriteRenderer>().color == myColor)
            {
                myAnimator.SetTrigger("Boom");
                GameCamera.GetComponent<MainGameController>().GoodStep(1);
                myColider.enabled = false;
                FadeOut = true;
            }
        }
    }
}
#pragma warning restore 1591
