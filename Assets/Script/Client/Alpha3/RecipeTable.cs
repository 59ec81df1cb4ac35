/*
 * Keeps a list box of recipe entries in step with the player's recipe collection and orders it by
 * a mode chosen with ten toggles. On each OnUpdate it drops entries whose recipe has left
 * CharacterManager.Me.RecipeCenter.All, appends entries for recipes not yet shown, and re-sorts.
 * The chosen mode lives in _attachment, which each toggle handler, each newly added entry and Sort
 * all read. Each mode shows a detail on every entry through its Attachment and picks the sort key
 * used after favourite and learned status.
 */
using System;
using System.Linq;
using Assets.Script.DataType;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	public class RecipeTable : ListenerObject
	{
		/// <summary>
		/// Holds the RecipeEntry rows; each row is matched to its recipe through ActiveRecipe,
		/// which OnUpdate compares against the current recipe list.
		/// </summary>
		public ListBox2 _listBox;

		public Toggle[] _toggles;

		/// <summary>
		/// Current display and sort mode; it starts as None, which sorts by favourite, learned
		/// status and name only.
		/// </summary>
		private RecipeEntry.AttachmentType _attachment = RecipeEntry.AttachmentType.None;

		public RecipeTable()
		{
		}

		/// <summary>
		/// Runs on Unity's Awake, so RecipeListening is set before the component's first update.
		/// </summary>
		private void Awake()
		{
			RecipeListening = true;
		}

		/// <summary>
		/// Every OnToggleN handler follows this pattern: switching on selects its mode, switching
		/// off resets to None whatever mode was active, then every existing entry gets the new
		/// attachment and the list is re-sorted.
		/// </summary>
		public void OnToggle1(bool isOn)
		{
			// Demand mode: after favourites and learned recipes, a higher Record.Demand ranks
			// first.
			_attachment = (isOn ? RecipeEntry.AttachmentType.Demand : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle2(bool isOn)
		{
			// Resource modes such as this one rank recipes that use the named material first.
			_attachment = (isOn ? RecipeEntry.AttachmentType.ResourceFiber : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle3(bool isOn)
		{
			_attachment = (isOn ? RecipeEntry.AttachmentType.Durability : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle4(bool isOn)
		{
			_attachment = (isOn ? RecipeEntry.AttachmentType.ResourceSulfur : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle5(bool isOn)
		{
			_attachment = (isOn ? RecipeEntry.AttachmentType.ResourceHide : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle6(bool isOn)
		{
			_attachment = (isOn ? RecipeEntry.AttachmentType.ResourceCoal : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle7(bool isOn)
		{
			_attachment = (isOn ? RecipeEntry.AttachmentType.ResourceWood : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle8(bool isOn)
		{
			_attachment = (isOn ? RecipeEntry.AttachmentType.ResourceIron : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle9(bool isOn)
		{
			_attachment = (isOn ? RecipeEntry.AttachmentType.ResourceStone : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		public void OnToggle10(bool isOn)
		{
			// Price mode ranks a higher PriceAsGold first.
			_attachment = (isOn ? RecipeEntry.AttachmentType.Price : RecipeEntry.AttachmentType.None);
			var allEntries = _listBox.GetAllEntries<RecipeEntry>();
			foreach (RecipeEntry recipeEntry in allEntries)
			{
				recipeEntry.Attachment = _attachment;
			}
			Sort();
		}

		/// <summary>
		/// Compares the list box with the recipe list by Recipe equality; if RecipeCenter.All is
		/// empty, every entry is removed.
		/// </summary>
		protected override void OnUpdate()
		{
			Recipe[] newRows = CharacterManager.Me.RecipeCenter.All.ToArray();
			RecipeEntry[] oldEntries = _listBox.GetAllEntries<RecipeEntry>().ToArray();
			// The filtered set is copied to an array before any removal, so the loop never
			// enumerates rows while the list box is changing.
			foreach (RecipeEntry entry in
				oldEntries.Where(
					entry => { return newRows.Contains(entry.ActiveRecipe) == false; }).ToArray())
			{
				_listBox.Remove(entry.gameObject);
			}
			{
				// append
				Recipe[] oldRows = oldEntries.Select(entry => entry.ActiveRecipe).ToArray();
				Recipe[] appendable =
					newRows.Where(row => { return oldRows.Contains(row) == false; }).ToArray();
				foreach (Recipe row in appendable)
				{
					// New entries take the current _attachment so they match the rows already
					// shown, and they subscribe to favourite changes so toggling a favourite
					// re-sorts at once.
					_listBox.Add<RecipeEntry>(
						(t) =>
						{
							t.ActiveRecipe = row;
							t.Attachment = _attachment;
							t.OnFavoriteChanged += RecipeEntry_OnFavoriteChanged;
						}
					);
				}
			}

			// Sort
			this.Sort();
		}

		/// <summary>
		/// A favourite change moves the row into or out of the top group, so the whole list is
		/// sorted again.
		/// </summary>
		private void RecipeEntry_OnFavoriteChanged()
		{
			Sort();
		}

		/// <summary>
		/// Each order ranks by Favorite descending, then Learned descending, then an optional mode
		/// key descending, then DisplayName ascending. Example in Demand mode: two learned
		/// favourites with demand 5 and 2 list the 5 first; if both had demand 5 they fall back to
		/// alphabetical order.
		/// </summary>
		private void Sort()
		{
			switch (_attachment)
			{
				case RecipeEntry.AttachmentType.Demand:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned)
							.ThenByDescending(t => t.ActiveRecipe.Record.Demand)
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				case RecipeEntry.AttachmentType.Durability:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.Durability)
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				case RecipeEntry.AttachmentType.None:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned)
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray());
					break;
				case RecipeEntry.AttachmentType.Price:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.PriceAsGold)
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				// Any returns a bool, and ordering it descending puts true before false, so
				// recipes with at least one Coal material come first and the rest keep the name
				// order within their group.
				case RecipeEntry.AttachmentType.ResourceCoal:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.Record.Materials.Any(tt => tt.ItemRole == ItemRoleType.Coal))
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				case RecipeEntry.AttachmentType.ResourceFiber:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.Record.Materials.Any(tt => tt.ItemRole == ItemRoleType.Fiber))
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				// The Hide mode matches materials whose role is ItemRoleType.Leather.
				case RecipeEntry.AttachmentType.ResourceHide:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.Record.Materials.Any(tt => tt.ItemRole == ItemRoleType.Leather))
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				case RecipeEntry.AttachmentType.ResourceIron:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.Record.Materials.Any(tt => tt.ItemRole == ItemRoleType.Iron))
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				case RecipeEntry.AttachmentType.ResourceStone:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.Record.Materials.Any(tt => tt.ItemRole == ItemRoleType.Stone))
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				case RecipeEntry.AttachmentType.ResourceSulfur:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.Record.Materials.Any(tt => tt.ItemRole == ItemRoleType.Sulfur))
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				case RecipeEntry.AttachmentType.ResourceWood:
					_listBox.Sort<RecipeEntry>(
						entries =>
						entries.OrderByDescending(t => t.Favorite)
							.ThenByDescending(t => t.ActiveRecipe.Record.Learned).ThenByDescending(t => t.ActiveRecipe.Record.Materials.Any(tt => tt.ItemRole == ItemRoleType.Wood))
							.ThenBy(t => t.ActiveRecipe.DisplayName).ToArray()
					);
					break;
				// Any AttachmentType value without its own case throws here; that covers a value
				// set through a toggle, or one already on the field when OnUpdate or a favourite
				// change calls Sort.
				default:
					throw new NotImplementedException();
			}
		}
	}
}
