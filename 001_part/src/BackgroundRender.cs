using UnityEngine;

public class BackgroundRender : MonoBehaviour
{
	public Color				clearColour = new Color( 0.8f, 1.0f, 0.8f, 1.0f);

	// you need to have a render target and a camera to work with
	// you must assign these or it wont work!
	public RenderTexture		renderTarget;
	public Camera				cameraComponent;
	
	// here is where you want to have a background that may change in resolution as you fly
	// not required 
	public Texture2D			backgroundImage;
	
	public float				infinityDistance = 1000; // at what height is the background effectively infinitly far away
	public float				globalTextureScalar = 1.0f; // how much should we magnify all the background textures
	
	// you need to know what your camera is up to.
	// could have used Input.GetKey(KeyCode.A) type calls, but that makes this script less general
	private Transform		cameraTransform;
	
	// register how many 'pixels' to the meter
	private float			unitsToPixelsRatio;
	
	// register how many 'pixels' of an offset we need to get to the centre of the texture for y and x
	// this is the same in both cases
	private float			hOffset, vOffset;
	
	// an array of multipliers(the distance factor for the background creating the sense of parallax)
	private float[]			backgroundMultipliers;
	
	// a list of positions in metres for each background element as they are tranformed so they appear static against the background 
	private Vector2[]			backgroundPositions;
	
	// a list of dimensions in metres for each background element 
	private Vector2[]			backgroundDimensions;
	
	// a list of textures for each background element
	private Texture2D[]		backgroundTextures;
	
	// a list of colours for each background element
	private Color[]			backgroundColours;
	
	// this array holds each actual background element
	private BackgroundElement[] backgrounds;
		
	void Awake()
	{
		// unlike BackgroundCamera, the ordering is important here
		// we need cameraTransform to be set before we calculate everything - so we dont
		// use the shared based new Initialise() which runs at Start
		Initialise();
		calculateEverything();
		renderBackground();
	}
	
	// Use this for initialization
	void Start ()
	{	
		Initialise();
		
		calculateEverything();
	}

	// this initialises member variables that dont require any other calculation to run once
	// for the life of the script
	// ie it is a safe place to run this before class constructors are run
	void Initialise()
	{
		cameraTransform = cameraComponent.transform;
		
		// Find all the BackgroundElements we are using in our scene.
		// Each of them is a small class containing one texture which appears infinitly far back
		// We have chosen to use a class because we later may want more control, and this is an easy
		// way to add / remove characteristics if needed
		backgrounds = FindObjectsOfType(typeof(BackgroundElement)) as BackgroundElement[];
		
		// setup the rest of our arrays as decribed above 
		backgroundMultipliers	= new float[backgrounds.Length];
		backgroundPositions		= new Vector2[backgrounds.Length];
		backgroundDimensions	= new Vector2[backgrounds.Length];
		backgroundTextures		= new Texture2D[backgrounds.Length];
		backgroundColours		= new Color[backgrounds.Length];
	}
	
	public void calculateEverything()
	{
		// update the scale factors from the camera
		setCameraScale();

		// calculate this vaule to save time at runtime
		hOffset = cameraComponent.pixelWidth  / 2;
		vOffset = cameraComponent.pixelHeight / 2;
		
		// for every element:
		for( int i = 0; i < backgrounds.Length; i++ )
		{
			// update how much scaling we should expect to occur because of the height of the element
			backgroundMultipliers[ i ] = Mathf.Max( Mathf.Min( ( backgrounds[ i ].gameObject.transform.position.y + infinityDistance ) / infinityDistance, 1.0f ), 0.0f );
			
			// to get this to get scale around slightly realistically we want to square it
			backgroundMultipliers[ i ] *= backgroundMultipliers[ i ];
			
			// multiply the element size in meters by our scalar
			backgroundDimensions[ i ] = new Vector2( backgrounds[ i ].width  * backgroundMultipliers[ i ] * globalTextureScalar, backgrounds[ i ].height * backgroundMultipliers[ i ] * globalTextureScalar );
			
			// to keep them centred, we need a position that represents the middle of the element
			backgroundPositions[ i ] = new Vector2( backgrounds[ i ].gameObject.transform.position.x + ( backgrounds[ i ].width / 2 ), backgrounds[ i ].gameObject.transform.position.z + ( backgrounds[ i ].height / 2 ) ); // added to fix background element anchor
			
			// Update the textures and colours
			backgroundTextures[ i ] = backgrounds[ i ].texture;
			backgroundColours[ i ]	= backgrounds[ i ].colour;
		}
	}
	
	// transform a position in meters to a position in pixels
	private Vector2 worldToTexturePosition( Vector2 position, float depth )
	{
		return new Vector2( ( position.x * depth * unitsToPixelsRatio ) + hOffset, ( position.y * depth *unitsToPixelsRatio ) + vOffset );
	}

	// transform a dimension in meters to a dimension in pixels
	private Vector2 worldToTextureDimension( Vector2 dimension )
	{
		return new Vector2( dimension.x * unitsToPixelsRatio, dimension.y * unitsToPixelsRatio );
	}
	
	// Set the scale factors based on the camera
	public void setCameraScale()
	{
		// when the camera moves, we stay below it on the y axis so we can look up at it
		transform.localScale = new Vector3( cameraComponent.orthographicSize * cameraComponent.aspect, 1, cameraComponent.orthographicSize );
		
		// since pixel height 'represent' the same number of unity units as the orthographic size - 
		// we can work out how many pixels we have to one vanilla unity unit or meter.
		// we need this because we have everything on a scale of meters so we can place the items appropriately in the world
		unitsToPixelsRatio = cameraComponent.pixelHeight / cameraComponent.orthographicSize / 2;
	}
	
	// renders the background to its render target
	// requires a BackgroundCamera to run
	public void renderBackground( )
	{
		// set our texture as the target
		Graphics.SetRenderTarget(renderTarget);
		
		// clear the target - this is necessary just to clear out any artifacts behind
		GL.Clear(false, true, clearColour);
		
		// setup all the matrilces necessary to draw textures
		GL.PushMatrix();
		GL.LoadPixelMatrix();
		
		// if we have a background image attached 
		if (backgroundImage != null)
		{
			// draw it at 0,0 with the dimension of the screen
			Graphics.DrawTexture(new Rect(-1,-1,Screen.width+1,Screen.height+1), backgroundImage);
			
			// if we change this to actually be a member variable (like a sky), then we can have it
			// render above some of the background elements and we could change the colour appropiately
			// to fake day and night :D
		}
		
		// for every background element we drew
		for( int i = 0; i < backgrounds.Length; i++ )
		{		
			// translate its position in metres to position on screen
			Vector2 pos = worldToTexturePosition( new Vector2( cameraTransform.position.x, cameraTransform.position.z) - backgroundPositions[ i ], backgroundMultipliers[ i ] );
			
			// translate its dimensions in metres to pixels
			Vector2 dim = worldToTextureDimension( backgroundDimensions[ i ] );
			
			// draw "to this position and size (on the on screen texture) please" 
			// the texture from the background element" 
			// - dont worry about where to put it 'command style' since we have already generated a 'local matrix' to use that for us with
			// the position parameters
			Graphics.DrawTexture( new Rect( pos.x, pos.y, dim.x, dim.y ), backgroundTextures[i] );
		}
		
		// clean up our temp matrix which we used above so we are ready to move on
		GL.PopMatrix();
	}
}
