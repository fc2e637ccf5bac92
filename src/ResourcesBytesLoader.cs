using UnityEngine;
using Cross;

/// <summary>
/// Loads a TextAsset from Resources as a texture and keeps it drawn just below a given NGUI panel.
/// </summary>
public class ResourcesBytesLoader : MonoBehaviour
{
    public bool init;
    public string assetName;

    public Material material;

    [SerializeField]
    private Renderer _renderer;

    public UIPanel uiPanel;

    /// <summary>The copy of the material made by the last Set.</summary>
    private Material copy;

    void Start()
    {
        if ( this.init )
        {
            // A one-shot load at Start of the asset named in the inspector.
            this.init = false;
            Set( this.assetName );
        }
    }

    void Update()
    {
        UpdateQueue();
    }
    public void Set( string name )
    {
        this.assetName = name;
        TextAsset textAsset = Resources.Load( name, typeof( TextAsset ) ) as TextAsset;
        if ( textAsset != null )
        {
            // Each call instantiates a fresh copy of the material, so the texture never lands on
            // the shared template. The previous copy and its texture are destroyed.
            if ( this.copy != null )
            {
                Destroy( this.copy.mainTexture );
                Destroy( this.copy );
            }
            this.gameObject.GetComponent<Renderer>().sharedMaterial = this.copy = Instantiate( this.material ) as Material;
            this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = textAsset.ToTexture2D( FilterMode.Bilinear );
            this.gameObject.SetActive( true );
        }
        else
        {

            // A missing asset hides this object instead of keeping the old texture.
            this.gameObject.SetActive( false );
        }
    }

    private void UpdateQueue()
    {
        if ( this._renderer == null )
        {
            this._renderer = base.GetComponent<Renderer>();
        }
        // Skipped until a renderer and panel exist and the panel reports a queue other than 3000.
        if ( this._renderer == null || this._renderer.material == null || this.uiPanel == null || this.uiPanel.startingRenderQueue == 3000 )
        {
            return;
        }
        // One below the panel's first queue, so the texture draws before the panel's widgets.
        this._renderer.material.renderQueue = this.uiPanel.startingRenderQueue - 1;
    }
}
