/*
 * One row of a recipe list. It shows a title tinted by learned state, which can carry durability
 * or price, plus result quantity and demand that animate on change, up to three material icons
 * with lack markers, a favorite toggle, and two progress gauges. ActiveRecipe must be set before
 * OnUpdate does anything. The first such call runs the one-shot OnFirst handler, which seeds
 * icons, the toggle and the previous values. Every call then refreshes each part and, for learned
 * recipes, picks the working demand and forge servants whose timing RecipeEntry_OnDraw turns into
 * gauge fill each frame.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;

using Assets.Script.DataType;  //Recipe class

namespace Assets.Script.Client.Alpha3
{
	public class RecipeEntry : ListenerObject
	{
		#region ## Members ##

		/// <summary>
		/// None shows the recipe name alone in the title.
		/// </summary>
		private AttachmentType      _attachment = AttachmentType.None;

		/// <summary>
		/// Working demand servant with the earliest NextWorkTime. Null leaves the demand gauge
		/// empty.
		/// </summary>
		private Servant             _activeDemandServant;

		private Servant             _activeForgeServant;

		private Recipe              _activeRecipe;

		public Image                _demandGaugeImage;

		public Image                _demandIconImage;

		/// <summary>
		/// Bounds of the current demand interval used for the gauge fill. The start time is
		/// NextWorkTime minus IntervalMilliseconds.
		/// </summary>
		private System.DateTime     _demandNextTime;

		private System.DateTime     _demandStartTime;

		public Text                 _demandValueText;

		public Toggle               _favoriteToggle;

		public Image                _forgeGaugeImage;

		private System.DateTime     _forgeNextTime;

		private System.DateTime     _forgeStartTime;

		/// <summary>
		/// Values last written to the texts. Each OnUpdate compares against them to detect a change
		/// and pick an animation direction.
		/// </summary>
		private int                 _previousDemand;

		private long                _previousQuantity;

		public Image                _quantityIconImage;

		public Text                 _quantityValueText;

		public Image                _resourceIconImage1;

		public Image                _resourceIconImage2;

		public Image                _resourceIconImage3;

		public Image                _resourceLackImage1;

		public Image                _resourceLackImage2;

		public Image                _resourceLackImage3;

		public GameObject           _resourceRoot1;

		public GameObject           _resourceRoot2;

		public GameObject           _resourceRoot3;

		public Image                _titleButtonImage;

		public Text                 _titleText;

		#endregion

		#region ## Public events ##

		/// <summary>
		/// Raised after a favorite change has been stored, and only while GameStateHelper.Ready
		/// holds.
		/// </summary>
		public event System.Action OnFavoriteChanged;

		#endregion

		#region ## Private events ##

		/// <summary>
		/// Set once in Awake and cleared by its own last step, so it runs on the first OnUpdate
		/// that has a recipe and never again.
		/// </summary>
		private event System.Action OnFirst;

		#endregion

		#region ## Enums ##

		public enum AttachmentType
		{
			Demand,

			Durability,

			None,

			Price,

			ResourceCoal,

			ResourceFiber,

			ResourceHide,

			ResourceIron,

			ResourceStone,

			ResourceSulfur,

			ResourceWood,
		}

		#endregion

		#region ## Unity event functions ##

		private void Awake()
		{
			ItemListening = true;

			RecipeListening = true;

			StageListening = true;

			OnDraw += RecipeEntry_OnDraw;

			OnFirst += () =>
			{
				_favoriteToggle.isOn = CharacterManager.Me.GetFavoriteRecipeFlag(_activeRecipe);

				// Icons follow the fixed role order from ReorderMaterials, so slot 1 always holds
				// the earliest role in that order.
				BuyingPriceData[] materials = ReorderMaterials(_activeRecipe.Record.Materials);

				if (materials.Length > 0)
				{
					_resourceIconImage1.overrideSprite = Resources.Load<Sprite>(string.Format("Image/{0}", materials[0].ItemRole));

					_resourceRoot1.SetActive(true);
				}
				else
				{
					_resourceRoot1.SetActive(false);
				}

				if (materials.Length > 1)
				{
					_resourceIconImage2.overrideSprite = Resources.Load<Sprite>(string.Format("Image/{0}", materials[1].ItemRole));

					_resourceRoot2.SetActive(true);
				}
				else
				{
					_resourceRoot2.SetActive(false);
				}

				if (materials.Length > 2)
				{
					_resourceIconImage3.overrideSprite = Resources.Load<Sprite>(string.Format("Image/{0}", materials[2].ItemRole));

					_resourceRoot3.SetActive(true);
				}
				else
				{
					_resourceRoot3.SetActive(false);
				}

				// Seeding these before SetQuantity and SetDemand run in the same OnUpdate makes
				// their delta zero, so the first values appear without a slide animation.
				_previousDemand   = _activeRecipe.Record.Demand;

				_previousQuantity = _activeRecipe.ResultItemQuantity;

				_demandValueText  .text = _previousDemand  .ToString("N0");

				_quantityValueText.text = _previousQuantity.ToString("N0");

				OnFirst = null;
			};

			// The row is blanked until a recipe is drawn. Lack markers and resource roots start
			// hidden.
			_demandGaugeImage            .fillAmount           = 0.0f;

			_demandValueText             .text                 = string.Empty;

			_favoriteToggle              .isOn                 = false;

			_forgeGaugeImage             .fillAmount           = 0.0f;

			_titleText                   .text                 = string.Empty;

			_quantityValueText           .text                 = string.Empty;

			_resourceLackImage1          .gameObject.SetActive(false);

			_resourceLackImage2          .gameObject.SetActive(false);

			_resourceLackImage3          .gameObject.SetActive(false);

			_resourceRoot1               .SetActive(false);

			_resourceRoot2               .SetActive(false);

			_resourceRoot3               .SetActive(false);

			// Every Button and Toggle under this row gets the shared click sound.
			AudioManager.RegisterAllButtonClickSound(GetComponentsInChildren<Button>());

			AudioManager.RegisterAllToggleClickSound(GetComponentsInChildren<Toggle>());
		}

	    /// <summary>
	    /// Sorts materials into the fixed role order Coal, Wood, Iron, Stone, Fiber, Leather,
	    /// Sulfur and drops the unused slots. For example, [Fiber, Coal] becomes [Coal, Fiber]. Two
	    /// materials with the same role keep only the later one, and any role outside these seven
	    /// throws NotImplementedException.
	    /// </summary>
	    private BuyingPriceData[] ReorderMaterials(BuyingPriceData[] materials)
	    {
	        var result = new BuyingPriceData[7];

	        foreach (var material in materials)
	        {
	            switch (material.ItemRole)
	            {
	                case ItemRoleType.Wood:
	                {
	                    result[1] = material;
	                }
	                    break;
	                case ItemRoleType.Fiber:
	                {
	                    result[4] = material;
	                }
	                    break;
	                case ItemRoleType.Stone:
	                {
	                    result[3] = material;
	                }
	                    break;
	                case ItemRoleType.Coal:
	                {
	                    result[0] = material;
	                }
	                    break;
	                case ItemRoleType.Leather:
	                {
                        result[5] = material;
	                }
	                    break;
	                case ItemRoleType.Sulfur:
	                {
                        result[6] = material;
	                }
	                    break;
	                case ItemRoleType.Iron:
	                {
                        result[2] = material;
                    }
	                    break;
	                default:
	                    throw new System.NotImplementedException();
	            }
	        }

	        // Slots still equal to the default BuyingPriceData count as unused and are removed,
	        // which closes the gaps.
	        return result.Where(t => !t.Equals(default(BuyingPriceData))).ToArray();
	    }

	    #endregion

		#region ## UI event handlers ##

		public void OnClick()
		{
			MainLoop.FindWindow<WorkshopWindow>().ShowRecipeDetail(_activeRecipe);
		}

		public void OnFavoriteValueChanged(bool value)
		{
			// Toggle changes made while GameStateHelper.Ready is false are neither stored nor
			// announced.
			if (GameStateHelper.Ready)
			{
				CharacterManager.Me.SetFavoriteRecipeFlag(_activeRecipe, value);

				if (OnFavoriteChanged != null)
				{
					OnFavoriteChanged();
				}
			}
		}

		#endregion

		protected override void OnUpdate()
		{
			if (_activeRecipe == null)
			{
				return;
			}

			// The order of the calls below does not matter for correctness, except that OnFirst
			// must run before SetQuantity and SetDemand.
			if (OnFirst != null)
			{
				OnFirst();
			}

			SetTitle   ();

			SetQuantity();

			SetDemand  ();

			SetResources();
			
			// Servant notifications are listened to only for learned recipes. For unlearned ones,
			// the gauges keep whatever fill they last had.
			ServantListening = _activeRecipe.Record.Learned;

			if (_activeRecipe.Record.Learned)
			{
				SetActiveServants();
			}
		}

	    private void RecipeEntry_OnDraw()
	    {
	        var now = TimeHelper.Now;

	        if (_activeDemandServant != null)
	        {
	            // Fill is elapsed time over interval length, clamped to 0..1. Example: start
	            // 10:00:00, next 10:00:10, now 10:00:04 gives 0.4. Once the time passes
	            // NextWorkTime, the fill stays at 1 until SetActiveServants sets new bounds.
	            _demandGaugeImage.fillAmount = Mathf.Clamp((float) (now - _demandStartTime).TotalMilliseconds / (float) (_demandNextTime - _demandStartTime).TotalMilliseconds, 0.0f, 1.0f);
	        }

	        if (_activeForgeServant != null)
	        {
	            _forgeGaugeImage .fillAmount = Mathf.Clamp((float) (now - _forgeStartTime ).TotalMilliseconds / (float) (_forgeNextTime  - _forgeStartTime ).TotalMilliseconds, 0.0f, 1.0f);
	        }
        }

	    private void SetActiveServants()
	    {
	        // Among working servants, the one due soonest drives the gauge. FirstOrDefault gives
	        // null when none is working.
	        _activeDemandServant = _activeRecipe.ServantCenter.AllDemands.Where(t => t.Working).OrderBy(t => t.Record.NextWorkTime).FirstOrDefault();

	        _activeForgeServant  = _activeRecipe.ServantCenter.AllForgers.Where(t => t.Working).OrderBy(t => t.Record.NextWorkTime).FirstOrDefault();

	        // Drawing is turned on only while at least one gauge has a servant to follow.
	        Drawing = (_activeDemandServant != null) || (_activeForgeServant != null);

	        if (_activeDemandServant != null)
	        {
	            _demandNextTime  =  _activeDemandServant.Record.NextWorkTime;

	            // Example: NextWorkTime 12:00:30 with an interval of 30000 ms gives a start of
	            // 12:00:00.
	            _demandStartTime = (_activeDemandServant.Record.NextWorkTime).AddMilliseconds(-_activeDemandServant.Record.IntervalMilliseconds);
	        }
	        else
	        {
	            _demandGaugeImage.fillAmount = 0.0f;
	        }

	        if (_activeForgeServant != null)
	        {
	            _forgeNextTime  =  _activeForgeServant.Record.NextWorkTime;

	            _forgeStartTime = (_activeForgeServant.Record.NextWorkTime).AddMilliseconds(-_activeForgeServant. Record.IntervalMilliseconds);
	        }
	        else
	        {
	            _forgeGaugeImage.fillAmount = 0.0f;
	        }
	    }

		private void SetDemand()
		{
			int demand = _activeRecipe.Record.Demand;
			// The sign of delta picks the slide direction: an increase slides toward Top, a
			// decrease toward Bottom.
			int delta  = demand - _previousDemand;

			if (delta != 0)
			{
				_previousDemand = demand;

				_demandValueText.text = demand.ToString("N0");

                TextTweener tween = _demandValueText.GetComponent<TextTweener>();
				
				if (tween != null)
				{
					// Turning the tweener off and on again restarts its enable handling for the
					// new value.
					tween.enabled = false;

					tween.enabled = true;
				}

				SlidingImage.CreateNew(_demandIconImage.transform.position, "Image/Demand", (delta > 0) ? SlidingImage.Direction.Top : SlidingImage.Direction.Bottom, _demandIconImage.transform);
			}
		}

		private void SetQuantity()
		{
			long quantity = _activeRecipe.ResultItemQuantity;

			// Quantity is a long, so delta is computed in long as well.
			long delta    = quantity - _previousQuantity;

			if (delta != 0)
			{
				_previousQuantity = quantity;

				_quantityValueText.text = quantity.ToString("N0");

				TextTweener tween = _quantityValueText.GetComponent<TextTweener>();

				if (tween != null)
				{
					tween.enabled = false;

					tween.enabled = true;
				}

				SlidingImage.CreateNew(_quantityIconImage.transform.position, "Image/Slot", (delta > 0) ? SlidingImage.Direction.Top : SlidingImage.Direction.Bottom, _quantityIconImage.transform);
			}
		}

		private void SetResources()
		{
            // A lack marker is shown when ItemCenter.Has reports the material as missing. Only the
            // first three ordered materials have markers.
            BuyingPriceData[] materials = ReorderMaterials(_activeRecipe.Record.Materials);

			if (materials.Length > 0)
			{
                _resourceLackImage1.gameObject.SetActive(!CharacterManager.Me.ItemCenter.Has(materials[0]));
			}

		    if (materials.Length > 1)
		    {
		        _resourceLackImage2.gameObject.SetActive(!CharacterManager.Me.ItemCenter.Has(materials[1]));
		    }

		    if (materials.Length > 2)
		    {
		        _resourceLackImage3.gameObject.SetActive(!CharacterManager.Me.ItemCenter.Has(materials[2]));
		    }
		}

		private void SetTitle()
		{
			// A learned recipe gets a white button with black text. An unlearned one gets a gray
			// button with white text.
			Color color     = _activeRecipe.Record.Learned ? Color.white    : Color.gray;

            string fontColor = _activeRecipe.Record.Learned ? "#000000FF" : "#FFFFFFFF";

			_titleButtonImage.color = color;

			if (_attachment == AttachmentType.Durability)
			{
			    // Rich text: the name at size 20, followed by the value with thousands separators.
			    _titleText.text =  string.Format("<Color={0}><Size=20>{1}</Size> {2:N0}</Color>", fontColor, _activeRecipe.FullName, _activeRecipe.Durability);
                
            }
			else if (_attachment == AttachmentType.Price)
			{
			    _titleText.text = string.Format("<Color={0}><Size=20>{1}</Size> {2:N0}</Color>", fontColor, _activeRecipe.FullName, _activeRecipe.PriceAsGold);
            }
			else
			{
                _titleText.text = string.Format("<Color={0}>{1}</Color>", fontColor, _activeRecipe.FullName);
            }
		}

		#region ## Public properties ##

		public Recipe ActiveRecipe
		{
			get { return _activeRecipe; }
			set { _activeRecipe = value; }
		}

		public AttachmentType Attachment
		{
			// Applies at once when the row is active in the hierarchy. Otherwise the new
			// attachment shows on the next OnUpdate.
			set
			{
				_attachment = value;

				if (gameObject.activeInHierarchy)
				{
					OnUpdate();
				}
			}
		}

		public bool Favorite
		{
			// Reads the toggle's current state, not the flag stored on CharacterManager.
			get { return _favoriteToggle.isOn; }
		}

		#endregion
	}
}
