/*
 * Runs an immediate-mode interface of named button layers and text-field layers, all held in one
 * serialized Layer tree. Each frame Update hit-tests every shown button of the current layer, and
 * of layers marked showAlways, against touches or the mouse. It sets the hidden inCursor and
 * active flags and copies the Normal, InCursor or Active color into each image's and text's color
 * field. OnGUI then draws those buttons from that state and draws editable text fields whose typed
 * content is written back into the tree. Game code finds entries by name through the GetIndex
 * methods, toggles them with ButtonShow and SetButtonsView, and polls state through the IsButton
 * methods. The non-Static queries latch per-button flags, so they report an edge only when they
 * are polled across frames.
 */
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Update and OnGUI run in the editor too, so layout and colors can be
/// previewed without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class InterfaceManager : MonoBehaviour {

	[System.Serializable]
	public struct ExportSettings
	{
		public FileType fileType;
		public int graphicsLayer;
		public int buttonLayer;
		public string name;
	}
	[System.Serializable]
	public struct ImportSettings
	{
		public FileType fileType;
		public int graphicsLayer;
		public int buttonLayer;
		public string name;
	}

	public enum FileType
	{
		ImageLayer = 0,
		ButtonLayer = 1,
	}

	/// <summary>
	/// Selects which input branch Update uses; when autoDevice is set, Update overwrites this every
	/// frame.
	/// </summary>
	public enum DeviceSetup
	{
		allForMouse = 0,
		allForTouch = 1
	}

	/// <summary>
	/// Root of the serialized interface tree. Every level is a struct, so changes must be written
	/// through array indexing on interfaceLayer, as the methods here do. Writing to a local copy
	/// would change only the copy.
	/// </summary>
	[System.Serializable]
	public struct Layer
	{

		[System.Serializable]
		public struct ButtonLayer
		{
			public string name;
			/// <summary>
			/// When true, and showButtonTexture exists, OnGUI draws each shown button's hit
			/// rectangle in white beneath its images and texts.
			/// </summary>
			public bool viewSZones;
			/// <summary>
			/// Keeps this layer hit-tested and drawn even when currButtonLayer points at another
			/// layer.
			/// </summary>
			public bool showAlways;

			[System.Serializable]
			public struct Button
			{
				[System.Serializable]
				public struct Image
				{
					public string name;
					public Texture2D texture;
					public bool sizeButton;
					public bool parentPos;
					public bool shadow;
					/// <summary>
					/// Offset of the shadow copy, passed through GUIR.Resize with the button's
					/// STRVertical before it is added to the position.
					/// </summary>
					public Vector2 shadowDist;
					public Vector2 pos;
					public Vector2 size;
					public Color shadowColor;
					/// <summary>
					/// Colors that Update copies into color: Normal when untouched or released,
					/// InCursor while the mouse hovers, and Active while the button is held.
					/// </summary>
					public Color Normal;
					public Color InCursor;
					public Color Active;
					/// <summary>
					/// Current tint, written by Update and read by OnGUI; it is hidden because
					/// Update owns it.
					/// </summary>
					[HideInInspector]
					public Color color;
					/// <summary>
					/// Multiplier on the scaled width and height; with xRightFather or
					/// yBottomFather it also scales the size term of the position.
					/// </summary>
					public float perPixelSize;
				}
				[System.Serializable]
				public struct Text
				{
					public string text;
					public Font textFont;
					/// <summary>
					/// Passed through GUIR.Resize with STRVertical and truncated to int to become
					/// the font size.
					/// </summary>
					public int textSize;
					public TextAnchor anchor;
					public TextClipping clipping;
					/// <summary>
					/// Copied into the shared style's wordWrap for this label.
					/// </summary>
					public bool worldWrap;
					public bool sizeButton;
					public bool shadow;
					public Color shadowColor;
					public Vector2 shadowDist;
					public Vector2 pos;
					public Vector2 size;
					public Color Normal;
					public Color InCursor;
					public Color Active;
					[HideInInspector]
					public Color color;
					public float perPixelSize;
				}

				public string name;
				/// <summary>
				/// These two flags anchor the button to the right or bottom screen edge, so pos
				/// measures inward from that edge. Example with screen width 800, pos.x 20, size.x
				/// 100, perPixelSize 1 and onCenter off: the hit zone spans x 680 to 780.
				/// </summary>
				public bool xRightFather;
				public bool yBottomFather;
				/// <summary>
				/// These settings are handed to GUIR.Resize together with pos and size before any
				/// hit test or drawing.
				/// </summary>
				public GUIR.ForOrientation screenPosResize;
				public GUIR.ForOrientation screenSizeResize;
				/// <summary>
				/// Handed to GUIR.Resize when scaling font sizes and shadow offsets.
				/// </summary>
				public bool STRVertical;
				public bool show;
				/// <summary>
				/// Changes only the horizontal terms of the hit test and draw position, where half
				/// the width replaces the full width; the vertical terms ignore it.
				/// </summary>
				public bool onCenter;
				public Vector2 pos;
				public Vector2 size;
				/// <summary>
				/// Scales the hit zone and the debug zone; images and texts use their own
				/// perPixelSize.
				/// </summary>
				public float perPixelSize;
				public Text[] texts;
				public Image[] images;
				/// <summary>
				/// Update rewrites inCursor and active each frame. inCursor is set while a pointer
				/// lies inside the button, and active runs from a press that begins inside until
				/// its release.
				/// </summary>
				[HideInInspector]
				public bool inCursor;
				[HideInInspector]
				public bool active;
				/// <summary>
				/// Latches for the edge queries: inOnce for IsButtonEnter, exOnce for IsButtonExit,
				/// actOnce for IsButtonDown and upOnce for IsButtonUp.
				/// </summary>
				[HideInInspector]
				public bool inOnce;
				[HideInInspector]
				public bool exOnce;
				[HideInInspector]
				public bool actOnce;
				[HideInInspector]
				public bool upOnce;
			}

			public Button[] buttons;
		}
		[System.Serializable]
		public struct TextFieldLayer
		{
			public string name;
			public bool showAlways;
			[System.Serializable]
			public struct TextField
			{
				public string name;
				public string content;
				public int maxSymv;
				public GUIR.ForOrientation screenPosResize;
				public GUIR.ForOrientation screenSizeResize;
				public bool STRVertical;
				public bool show;
				public Vector2 pos;
				public Vector2 size;
				public GUIStyle style;
			}
			public TextField[] textFields;
		}

		public ButtonLayer[] buttonLayers;
		public TextFieldLayer[] textFieldLayers;
		/// <summary>
		/// Texture for the debug zones; SetButtonsView creates a 1x1 texture when none is set.
		/// </summary>
		public Texture2D showButtonTexture;
		/// <summary>
		/// These are indices, not names, of the layers that Update and OnGUI handle besides
		/// showAlways layers. A value matching no index, such as -1, leaves only showAlways layers
		/// active.
		/// </summary>
		public int currButtonLayer;
		public int currTFLayer;
	}
	/// <summary>
	/// Returns the position of the first layer with this name, or -1 if none matches; the result
	/// can be stored in currButtonLayer.
	/// </summary>
	public int GetIndexButtonLayer (string nameButtonLayer)
	{
		int ret = -1;
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==nameButtonLayer)
			{
				ret = i;
				break;
			}
		}
		return ret;
	}
	/// <summary>
	/// Returns the button's index within its layer, or -1. The break leaves only the inner loop, so
	/// if two layers share a name, a match in the later layer replaces one from the earlier layer.
	/// </summary>
	public int GetIndexButton (string nameButtonLayer, string nameButton)
	{
		int ret = -1;
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==nameButtonLayer)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==nameButton)
					{
						ret = j;
						break;
					}
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Same search one level deeper, matching the image name. The index is local to that button's
	/// images array, and -1 means the layer, button or image was not found.
	/// </summary>
	public int GetIndexButtonImage (string nameButtonLayer, string nameButton, string nameImage)
	{
		int ret = -1;
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==nameButtonLayer)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==nameButton)
					{
						for(int g = 0; g < interfaceLayer.buttonLayers[i].buttons[j].images.Length; g++)
						{
							if(interfaceLayer.buttonLayers[i].buttons[j].images[g].name==nameImage)
							{
								ret = g;
								break;
							}
						}
					}
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Matches on the label's displayed text, not on a name, so changing a label's text changes
	/// what finds it.
	/// </summary>
	public int GetIndexButtonText (string nameButtonLayer, string nameButton, string text)
	{
		int ret = -1;
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==nameButtonLayer)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==nameButton)
					{
						for(int g = 0; g < interfaceLayer.buttonLayers[i].buttons[j].texts.Length; g++)
						{
							if(interfaceLayer.buttonLayers[i].buttons[j].texts[g].text==text)
							{
								ret = g;
								break;
							}
						}
					}
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Sets show on the first button matching both names and stops. A hidden button is skipped by
	/// Update, OnGUI and every IsButton query.
	/// </summary>
	public void ButtonShow (string blayername, string bname, bool enable)
	{
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==blayername)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==bname)
					{
						interfaceLayer.buttonLayers[i].buttons[j].show=enable;
						return;
					}
				}
			}
		}
	}
	/// <summary>
	/// Turns the debug zone display on or off for every layer with this name, not just the first.
	/// On first use it creates the shared showButtonTexture so OnGUI has something to draw.
	/// </summary>
	public void SetButtonsView (string blayername, bool enable)
	{
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==blayername)
			{
				if(interfaceLayer.showButtonTexture==null)
				{
					interfaceLayer.showButtonTexture = new Texture2D(1,1);
					interfaceLayer.showButtonTexture.SetPixel(1,1,Color.white);
					interfaceLayer.showButtonTexture.Apply();
				}
				interfaceLayer.buttonLayers[i].viewSZones = enable;
			}
		}
	}
	/// <summary>
	/// Level query: returns true on every call while the shown button's active flag is set, and
	/// touches no latch.
	/// </summary>
	public bool IsButtonDownStatic (string blayername, string bname)
	{
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==blayername)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==bname)
					{
						if(interfaceLayer.buttonLayers[i].buttons[j].show)
						{
							if(interfaceLayer.buttonLayers[i].buttons[j].active)
							{
								return true;
							}
							return false;
						}
						return false;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Level query on inCursor: returns true on every call while a pointer lies over the shown
	/// button.
	/// </summary>
	public bool IsButtonEnterStatic (string blayername, string bname)
	{
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==blayername)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==bname)
					{
						if(interfaceLayer.buttonLayers[i].buttons[j].show)
						{
							if(interfaceLayer.buttonLayers[i].buttons[j].inCursor)
							{
								return true;
							}
							return false;
						}
						return false;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Edge query: returns true on the first call that sees active, then false until a call sees
	/// active cleared. The latch resets only inside this method. A caller that stops polling while
	/// the button is held, then resumes after a new press, gets no edge for that press.
	/// </summary>
	public bool IsButtonDown (string blayername, string bname)
	{
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==blayername)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==bname)
					{
						if(interfaceLayer.buttonLayers[i].buttons[j].show)
						{
							if(interfaceLayer.buttonLayers[i].buttons[j].active)
							{
								if(!interfaceLayer.buttonLayers[i].buttons[j].actOnce)
								{
									interfaceLayer.buttonLayers[i].buttons[j].actOnce = true;
									return true;
								}
								return false;
							}
							// Clearing the latch here, only while the button is shown and not
							// active, re-arms it for the next press.
							interfaceLayer.buttonLayers[i].buttons[j].actOnce = false;
							return false;
						}
						return false;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Returns true once after a press ends over the button. Each call made while inCursor and
	/// active are both set arms upOnce, and the first call that finds inCursor with active cleared
	/// consumes it. Update clears upOnce whenever the mouse, or every current touch, is outside the
	/// button, so a release outside reports nothing.
	/// </summary>
	public bool IsButtonUp (string blayername, string bname)
	{
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==blayername)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==bname)
					{
						if(interfaceLayer.buttonLayers[i].buttons[j].show)
						{
							if(interfaceLayer.buttonLayers[i].buttons[j].inCursor)
							{
								if(!interfaceLayer.buttonLayers[i].buttons[j].active)
								{
									if(interfaceLayer.buttonLayers[i].buttons[j].upOnce)
									{
										interfaceLayer.buttonLayers[i].buttons[j].upOnce = false;
										return true;
									}
									return false;
								}
								interfaceLayer.buttonLayers[i].buttons[j].upOnce = true;
								return false;
							}
							return false;
						}
						return false;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Returns true on the first call that sees inCursor. A later call that sees the pointer
	/// outside clears inOnce, so one hover yields one true.
	/// </summary>
	public bool IsButtonEnter (string blayername, string bname)
	{
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==blayername)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==bname)
					{
						if(interfaceLayer.buttonLayers[i].buttons[j].show)
						{
							if(interfaceLayer.buttonLayers[i].buttons[j].inCursor)
							{
								if(!interfaceLayer.buttonLayers[i].buttons[j].inOnce)
								{
									interfaceLayer.buttonLayers[i].buttons[j].inOnce = true;
									return true;
								}
								return false;
							}
							interfaceLayer.buttonLayers[i].buttons[j].inOnce = false;
							return false;
						}
						return false;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Mirror of IsButtonEnter: calls made while inCursor is set arm exOnce, and the first call
	/// after inCursor drops returns true and disarms it. It never fires if no call was made during
	/// the hover.
	/// </summary>
	public bool IsButtonExit (string blayername, string bname)
	{
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.buttonLayers[i].name==blayername)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].name==bname)
					{
						if(interfaceLayer.buttonLayers[i].buttons[j].show)
						{
							if(!interfaceLayer.buttonLayers[i].buttons[j].inCursor)
							{
								if(interfaceLayer.buttonLayers[i].buttons[j].exOnce)
								{
									interfaceLayer.buttonLayers[i].buttons[j].exOnce = false;
									return true;
								}
								return false;
							}
							interfaceLayer.buttonLayers[i].buttons[j].exOnce = true;
							return false;
						}
						return false;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The whole interface; every method here reads and writes it in place.
	/// </summary>
	public Layer interfaceLayer;

	/// <summary>
	/// When set, Update chooses mouse input on the Windows player and editor and touch input on any
	/// other platform, overriding deviceSetup each frame.
	/// </summary>
	[HideInInspector]
	public bool autoDevice;
	[HideInInspector]
	public bool verticalRatio;

	public DeviceSetup deviceSetup;
	public ExportSettings export;
	public ImportSettings import;

	[HideInInspector]
	public bool thouchMove;

	/// <summary>
	/// One style reused for every label in OnGUI, with its fields overwritten per label. The font
	/// is replaced only when a text has one, so a text with no font draws in whatever font the
	/// previous label set.
	/// </summary>
	private GUIStyle textStyle = new GUIStyle();

	/// <summary>
	/// Recomputes hover state, press state and current colors for every shown button in active
	/// layers once per frame. OnGUI and the IsButton queries read the state it leaves.
	/// </summary>
	void Update () {
		if(autoDevice)
		{
			if(Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor)
			{
				deviceSetup = DeviceSetup.allForTouch;
			}
			else
			{
				deviceSetup = DeviceSetup.allForMouse;
			}
		}
		// Assigned on every frame, so a frame-rate cap set elsewhere is overwritten while this
		// component updates.
		Application.targetFrameRate = 61;
		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			// A layer is processed when it is the current one or marked showAlways; OnGUI uses the
			// same test, so what is drawn is what responds.
			if(interfaceLayer.currButtonLayer==i || interfaceLayer.buttonLayers[i].showAlways)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].show)
					{
						if(deviceSetup==DeviceSetup.allForTouch)
						{
							// Each touch is tested in turn, and the first one inside the button
							// ends the loop with break. The reset below therefore runs only after
							// the last touch has been tested and none hit.
							if(Input.touchCount>0)
							{
								for (int g = 0; g < Input.touchCount; g++)
								{
									Vector2 pos = Input.GetTouch(g).position;
									Vector2 curPosRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].pos, interfaceLayer.buttonLayers[i].buttons[j].screenPosResize, new Vector2(Screen.width,Screen.height));
									Vector2 curSizeRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].size, interfaceLayer.buttonLayers[i].buttons[j].screenSizeResize);
									// The four strict comparisons test the pointer against the
									// button rectangle in GUI coordinates, where y grows downward,
									// hence Screen.height minus pos.y. Example with yBottomFather,
									// height 600, pos.y 10, size.y 50 and perPixelSize 1: the band
									// runs from 540 to 590, so a touch 30 from the bottom maps to
									// 570 and hits. A point exactly on an edge misses.
									if(pos.x > (interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x-(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize : curPosRatio.x))
									{
										if(pos.x < (interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x+(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : 0)*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize : curPosRatio.x+(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize))
										{
											if(Screen.height-pos.y > (interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y-curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize : curPosRatio.y))
											{
												if(Screen.height-pos.y < (interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y : curPosRatio.y+curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize))
												{
													interfaceLayer.buttonLayers[i].buttons[j].inCursor = true;
													// Each phase is read independently: Stationary shows
													// Active colors, Began sets active, and Ended
													// restores Normal colors and clears active. A Moved
													// touch inside only sets inCursor.
													if(Input.GetTouch(g).phase==TouchPhase.Stationary)
													{
														for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; k++)
														{
															interfaceLayer.buttonLayers[i].buttons[j].texts[k].color = interfaceLayer.buttonLayers[i].buttons[j].texts[k].Active;
														}
														for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].images.Length; k++)
														{
															interfaceLayer.buttonLayers[i].buttons[j].images[k].color = interfaceLayer.buttonLayers[i].buttons[j].images[k].Active;
														}
													}
													if(Input.GetTouch(g).phase==TouchPhase.Began)
													{
														interfaceLayer.buttonLayers[i].buttons[j].active=true;
													}
													if(Input.GetTouch(g).phase==TouchPhase.Ended)
													{
														for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; k++)
														{
															interfaceLayer.buttonLayers[i].buttons[j].texts[k].color = interfaceLayer.buttonLayers[i].buttons[j].texts[k].Normal;
														}
														for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].images.Length; k++)
														{
															interfaceLayer.buttonLayers[i].buttons[j].images[k].color = interfaceLayer.buttonLayers[i].buttons[j].images[k].Normal;
														}
														interfaceLayer.buttonLayers[i].buttons[j].active=false;
													}
													break;
												}
											}
										}
									}
									// Reaching here means touch g missed, so unless it was the
									// last touch the loop tries the next one.
									if(g < Input.touchCount-1) continue;
									for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; k++)
									{
										interfaceLayer.buttonLayers[i].buttons[j].texts[k].color = interfaceLayer.buttonLayers[i].buttons[j].texts[k].Normal;
									}
									for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].images.Length; k++)
									{
										interfaceLayer.buttonLayers[i].buttons[j].images[k].color = interfaceLayer.buttonLayers[i].buttons[j].images[k].Normal;
									}
									// No touch hit, so this clears active, inCursor and upOnce,
									// which stops IsButtonUp from firing for a release outside the
									// button.
									interfaceLayer.buttonLayers[i].buttons[j].active=interfaceLayer.buttonLayers[i].buttons[j].inCursor=interfaceLayer.buttonLayers[i].buttons[j].upOnce=false;
								}
							}
							else
							{
								// With no touches at all, the colors, active and inCursor are
								// reset but upOnce is kept. IsButtonUp still needs inCursor, which
								// is now false.
								for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; k++)
								{
									interfaceLayer.buttonLayers[i].buttons[j].texts[k].color = interfaceLayer.buttonLayers[i].buttons[j].texts[k].Normal;
								}
								for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].images.Length; k++)
								{
									interfaceLayer.buttonLayers[i].buttons[j].images[k].color = interfaceLayer.buttonLayers[i].buttons[j].images[k].Normal;
								}
								interfaceLayer.buttonLayers[i].buttons[j].active=interfaceLayer.buttonLayers[i].buttons[j].inCursor=false;
							}
						}
						else if(deviceSetup==DeviceSetup.allForMouse)
						{
							// The mouse path runs the same rectangle test against
							// Input.mousePosition. Colors follow button state: Active while Mouse0
							// is held, and InCursor on release or plain hover.
							Vector2 pos = Input.mousePosition;
							Vector2 curPosRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].pos, interfaceLayer.buttonLayers[i].buttons[j].screenPosResize);
							Vector2 curSizeRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].size, interfaceLayer.buttonLayers[i].buttons[j].screenSizeResize);
							if(pos.x > (interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x-(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize : curPosRatio.x))
							{
								if(pos.x < (interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x+(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : 0)*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize : curPosRatio.x+(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize))
								{
									if(Screen.height-pos.y > (interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y-curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize : curPosRatio.y))
									{
										if(Screen.height-pos.y < (interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y : curPosRatio.y+curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize))
										{
											interfaceLayer.buttonLayers[i].buttons[j].inCursor = true;
											if(Input.GetKeyDown(KeyCode.Mouse0))
											{
												// active is set only when the press starts inside. A
												// press begun outside and dragged in shows Active
												// colors but never sets active.
												interfaceLayer.buttonLayers[i].buttons[j].active=true;
											}
											if(Input.GetKey(KeyCode.Mouse0))
											{
												for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; k++)
												{
													interfaceLayer.buttonLayers[i].buttons[j].texts[k].color = interfaceLayer.buttonLayers[i].buttons[j].texts[k].Active;
												}
												for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].images.Length; k++)
												{
													interfaceLayer.buttonLayers[i].buttons[j].images[k].color = interfaceLayer.buttonLayers[i].buttons[j].images[k].Active;
												}
											}
											else if(Input.GetKeyUp(KeyCode.Mouse0))
											{
												for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; k++)
												{
													interfaceLayer.buttonLayers[i].buttons[j].texts[k].color = interfaceLayer.buttonLayers[i].buttons[j].texts[k].InCursor;
												}
												for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].images.Length; k++)
												{
													interfaceLayer.buttonLayers[i].buttons[j].images[k].color = interfaceLayer.buttonLayers[i].buttons[j].images[k].InCursor;
												}
												interfaceLayer.buttonLayers[i].buttons[j].active=false;
											}
											else
											{
												for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; k++)
												{
													interfaceLayer.buttonLayers[i].buttons[j].texts[k].color = interfaceLayer.buttonLayers[i].buttons[j].texts[k].InCursor;
												}
												for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].images.Length; k++)
												{
													interfaceLayer.buttonLayers[i].buttons[j].images[k].color = interfaceLayer.buttonLayers[i].buttons[j].images[k].InCursor;
												}
											}
											// continue skips the reset below, keeping the hover
											// state for this button.
											continue;
										}
									}
								}
							}
							// Pointer outside: Normal colors are restored and active, inCursor and
							// upOnce are all cleared.
							for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; k++)
							{
								interfaceLayer.buttonLayers[i].buttons[j].texts[k].color = interfaceLayer.buttonLayers[i].buttons[j].texts[k].Normal;
							}
							for(int k = 0; k < interfaceLayer.buttonLayers[i].buttons[j].images.Length; k++)
							{
								interfaceLayer.buttonLayers[i].buttons[j].images[k].color = interfaceLayer.buttonLayers[i].buttons[j].images[k].Normal;
							}
							interfaceLayer.buttonLayers[i].buttons[j].active=interfaceLayer.buttonLayers[i].buttons[j].inCursor=interfaceLayer.buttonLayers[i].buttons[j].upOnce=false;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws each shown button in an active layer in order: the optional debug zone, then its
	/// images, then its texts, so later items paint over earlier ones. Text fields are drawn after
	/// all buttons. It only reads the colors that Update chose.
	/// </summary>
	void OnGUI()
	{

		for(int i = 0; i < interfaceLayer.buttonLayers.Length; i++)
		{
			if(interfaceLayer.currButtonLayer==i || interfaceLayer.buttonLayers[i].showAlways)
			{
				for(int j = 0; j < interfaceLayer.buttonLayers[i].buttons.Length; j++)
				{
					if(interfaceLayer.buttonLayers[i].buttons[j].show)
					{
						// The zone uses the button's own rectangle and perPixelSize, the same
						// rectangle that Update hit-tests.
						if(interfaceLayer.buttonLayers[i].viewSZones && interfaceLayer.showButtonTexture!=null)
						{
							Vector2 curPosRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].pos, interfaceLayer.buttonLayers[i].buttons[j].screenPosResize);
							Vector2 curSizeRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].size, interfaceLayer.buttonLayers[i].buttons[j].screenSizeResize);
							GUI.color = Color.white;
							GUI.DrawTexture(new Rect(interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x-(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize : curPosRatio.x,
					                              		interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y-curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize : curPosRatio.y,
														curSizeRatio.x*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize,
					                              		curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].perPixelSize),
					      			  			  	interfaceLayer.showButtonTexture);
						}

						for(int g = 0; g < interfaceLayer.buttonLayers[i].buttons[j].images.Length; g++)
						{
							if(interfaceLayer.buttonLayers[i].buttons[j].images[g].texture!=null)
							{
								// With parentPos off the base position is zero and the image sits
								// at its own pos alone; with it on, the button pos and image pos
								// are added.
								Vector2 curPosRatio = GUIR.Resize(!interfaceLayer.buttonLayers[i].buttons[j].images[g].parentPos ? Vector2.zero : interfaceLayer.buttonLayers[i].buttons[j].pos, interfaceLayer.buttonLayers[i].buttons[j].screenPosResize);
								Vector2 curAftPosRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].images[g].pos, interfaceLayer.buttonLayers[i].buttons[j].screenPosResize);
								Vector2 curSizeRatio = GUIR.Resize(!interfaceLayer.buttonLayers[i].buttons[j].images[g].sizeButton ? interfaceLayer.buttonLayers[i].buttons[j].images[g].size : interfaceLayer.buttonLayers[i].buttons[j].size, interfaceLayer.buttonLayers[i].buttons[j].screenSizeResize);
								// The shadow is drawn first, offset by the resized shadowDist, so
								// the main image covers it.
								if(interfaceLayer.buttonLayers[i].buttons[j].images[g].shadow)
								{
									GUI.color = interfaceLayer.buttonLayers[i].buttons[j].images[g].shadowColor;
									GUI.DrawTexture(new Rect((interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x-curAftPosRatio.x-(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].images[g].perPixelSize : curPosRatio.x+curAftPosRatio.x)+GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].images[g].shadowDist.x, interfaceLayer.buttonLayers[i].buttons[j].STRVertical),
													(interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y-curAftPosRatio.y-curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].images[g].perPixelSize : curPosRatio.y+curAftPosRatio.y)+GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].images[g].shadowDist.y, interfaceLayer.buttonLayers[i].buttons[j].STRVertical),
										         	curSizeRatio.x*interfaceLayer.buttonLayers[i].buttons[j].images[g].perPixelSize,
										         	curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].images[g].perPixelSize),
												 	interfaceLayer.buttonLayers[i].buttons[j].images[g].texture);
								}
								// GUI.color persists across GUI calls within OnGUI, so it is set
								// before every draw.
								GUI.color = interfaceLayer.buttonLayers[i].buttons[j].images[g].color;
								GUI.DrawTexture(new Rect(interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x-curAftPosRatio.x-(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].images[g].perPixelSize : curPosRatio.x+curAftPosRatio.x,
					                              			   interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y-curAftPosRatio.y-curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].images[g].perPixelSize : curPosRatio.y+curAftPosRatio.y,
											         		  curSizeRatio.x*interfaceLayer.buttonLayers[i].buttons[j].images[g].perPixelSize,
											         		  curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].images[g].perPixelSize),
												 		  interfaceLayer.buttonLayers[i].buttons[j].images[g].texture);	
							}
						}
						for(int g = 0; g < interfaceLayer.buttonLayers[i].buttons[j].texts.Length && interfaceLayer.buttonLayers[i].buttons[j].texts.Length>0; g++)
						{
							// Labels whose text is empty are skipped.
							if(interfaceLayer.buttonLayers[i].buttons[j].texts[g].text!=string.Empty)
							{
								Vector2 curPosRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].pos, interfaceLayer.buttonLayers[i].buttons[j].screenPosResize);
								Vector2 curAftPosRatio = GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].texts[g].pos, interfaceLayer.buttonLayers[i].buttons[j].screenPosResize);
								Vector2 curSizeRatio = GUIR.Resize(!interfaceLayer.buttonLayers[i].buttons[j].texts[g].sizeButton ? interfaceLayer.buttonLayers[i].buttons[j].texts[g].size : interfaceLayer.buttonLayers[i].buttons[j].size, interfaceLayer.buttonLayers[i].buttons[j].screenSizeResize);
					         	  	  	textStyle.clipping = interfaceLayer.buttonLayers[i].buttons[j].texts[g].clipping;
						       	  	  	textStyle.wordWrap = interfaceLayer.buttonLayers[i].buttons[j].texts[g].worldWrap;
					           	  	 	// With rich text on, markup tags in the text are
					           	  	 	// interpreted rather than printed.
					           	  	 	textStyle.richText = true;
					            		textStyle.alignment = interfaceLayer.buttonLayers[i].buttons[j].texts[g].anchor;
					             		if(interfaceLayer.buttonLayers[i].buttons[j].texts[g].textFont!=null)
								       	{
									     	textStyle.font = interfaceLayer.buttonLayers[i].buttons[j].texts[g].textFont;
							           	}
							       	 	// The int cast truncates the resized size toward zero.
							       	 	textStyle.fontSize = (int)GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].texts[g].textSize, interfaceLayer.buttonLayers[i].buttons[j].STRVertical);
							       	 	Color col;
				  			      	  	if(interfaceLayer.buttonLayers[i].buttons[j].texts[g].shadow)
				  			      	  	{
					         		      	// For a shadow, textStyle.normal.textColor and
					         		      	// GUI.color both take the shadow color, and the offset
					         		      	// label is drawn before the main one.
					         		      	col = interfaceLayer.buttonLayers[i].buttons[j].texts[g].shadowColor;
					              		    textStyle.normal.textColor = col;
					              		   	GUI.color = col;
					              		   	GUI.Label(new Rect((interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x-curAftPosRatio.x-(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].texts[g].perPixelSize : curPosRatio.x+curAftPosRatio.x)+GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].texts[g].shadowDist.x, interfaceLayer.buttonLayers[i].buttons[j].STRVertical),
									              		(interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y-curAftPosRatio.y-curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].texts[g].perPixelSize : curPosRatio.y+curAftPosRatio.y)+GUIR.Resize(interfaceLayer.buttonLayers[i].buttons[j].texts[g].shadowDist.y, interfaceLayer.buttonLayers[i].buttons[j].STRVertical),
											         	  	curSizeRatio.x*interfaceLayer.buttonLayers[i].buttons[j].texts[g].perPixelSize,
											         	  	curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].texts[g].perPixelSize),
							 	    	  	  			  	interfaceLayer.buttonLayers[i].buttons[j].texts[g].text,
														    textStyle);
						              	}
						          	  	col = interfaceLayer.buttonLayers[i].buttons[j].texts[g].color;
						              	textStyle.normal.textColor = col;
							          	GUI.color = col;
						          	  	GUI.Label(new Rect(interfaceLayer.buttonLayers[i].buttons[j].xRightFather ? Screen.width-curPosRatio.x-curAftPosRatio.x-(interfaceLayer.buttonLayers[i].buttons[j].onCenter ? curSizeRatio.x/2 : curSizeRatio.x)*interfaceLayer.buttonLayers[i].buttons[j].texts[g].perPixelSize : curPosRatio.x+curAftPosRatio.x,
					                              				interfaceLayer.buttonLayers[i].buttons[j].yBottomFather ? Screen.height-curPosRatio.y-curAftPosRatio.y-curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].texts[g].perPixelSize : curPosRatio.y+curAftPosRatio.y,
											         	curSizeRatio.x*interfaceLayer.buttonLayers[i].buttons[j].texts[g].perPixelSize,
											         	curSizeRatio.y*interfaceLayer.buttonLayers[i].buttons[j].texts[g].perPixelSize),
							 	    	  			interfaceLayer.buttonLayers[i].buttons[j].texts[g].text,
												    textStyle);
							}
						}
					}
				}
			}
		}

		// Text fields are shown for currTFLayer or for showAlways layers, in the same way as
		// button layers.
		for(int i = 0; i < interfaceLayer.textFieldLayers.Length; i++)
		{
			if(interfaceLayer.currTFLayer==i || interfaceLayer.textFieldLayers[i].showAlways)
			{
				for(int j = 0; j < interfaceLayer.textFieldLayers[i].textFields.Length; j++)
				{
					if(interfaceLayer.textFieldLayers[i].textFields[j].show)
					{
						// GUI.TextField returns the edited string, which is stored back into
						// content so typing persists across frames. The Rect uses pos and size
						// unscaled, without GUIR.Resize.
						interfaceLayer.textFieldLayers[i].textFields[j].content = GUI.TextField(new Rect(interfaceLayer.textFieldLayers[i].textFields[j].pos, interfaceLayer.textFieldLayers[i].textFields[j].size), interfaceLayer.textFieldLayers[i].textFields[j].content, interfaceLayer.textFieldLayers[i].textFields[j].maxSymv, interfaceLayer.textFieldLayers[i].textFields[j].style);
					}
				}
			}
		}
	}
}
