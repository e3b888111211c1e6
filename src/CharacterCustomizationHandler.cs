/*
 * Tracks which customization items one character wears and shows them by switching child
 * GameObjects of this object on and off, swapping renderer materials and drawing blit rules into
 * render textures. Initialize finds each model available to this character by object name, once
 * per model, and the equip, unequip and Set methods then change the list of equipped ids. Each
 * change runs in a session. InitializeSession snapshots the equipped ids and the enabled blit
 * rules. FinalizeSession then settles needed, excluded and alternative objects, equips type
 * fallbacks and diffs the blit rules against the snapshot to build a sorted queue. UpdateBlits
 * drains that queue at once or over several frames from Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using DALTETEC.Core;

/// <summary>
/// Keep track of the Customization of a single character, and handle the character model to apply the model changes to it.
/// </summary>
public class CharacterCustomizationHandler : MonoBehaviour
{
	/// <summary>
	/// Static counter shared by every handler. ApplyAppearances adds one for each material slot it
	/// replaces, and FinalizeSession resets it and asks for unused assets to be unloaded once it
	/// passes MATERIAL_INST_MAX. With a max of 5, the sixth replaced slot makes it 6, so the next
	/// FinalizeSession unloads and starts again from 0.
	/// </summary>
	public static int MATERIAL_INST = 0;
	public static readonly int MATERIAL_INST_MAX = 5;

	/// <summary>
	/// If it needs to wait, delayed blit will be used when blitting textures at time change,
	/// otherwise it will resume to direct blit (performance impact, freeze will happen)
	/// </summary>
	public bool AllowDelayedBlitting = true;

	/// <summary>
	/// If a needed type is not equipped at the end of loading process, an item from a tempFallbacks's dictionary will be equipped,
	/// otherwise the type fallback will be used.
	/// </summary>
	public bool EnableTempFallbacks = true;

	// Reference to the current character
	public CharacterFilterFlag ThisCharacter;

	// Attachable meshes setter
	public JointParentSetter JointParentSetter;

	// Text rendering utility
	public TextToTexture TextToTextureUtility;


	// The names containing the game objects of the different render texture groups used as source by game objects RT sources
	public List<string> RenderTextureGeneratorGroups;

	// Cheat (this value should always be false in non development versions. Please contact DEV staff if you need it)
	public bool RandomEquipAtStart = false;
	public bool EnableDebug = false;

	/// <summary>
	/// Callback for OnEquippedItem (character index, item id)
	/// </summary>
	public Action<int, int> OnItemEquipped;



	/// <summary>
	/// Event to signal that the initialization of this handler has finished.
	/// </summary>
    public event EventHandler OnInitializationFinished;


	/// <summary>
	/// Set only by Initialize, and only when the manager was found in Awake. Most public methods
	/// return false, -1 or null while it is false.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// Resolved in Initialize. IsEquippable compares it with each item's MinClientVersion and
	/// MaxClientVersion when inTheory is false.
	/// </summary>
	private int clientVersion;

	private CharacterCustomizationManager myManager;								// Reference to myManager
	/// <summary>
	/// Items that share a model share one entry, because Initialize skips models it has already
	/// resolved. Object references are found by name under this transform and may be null when a
	/// name has no match.
	/// </summary>
	private Dictionary<CharacterCustomizationModelSO, CharacterCustomizationModelInGame> modelDataToInGameReferences;	// Key: model data (from the Manager), Value: link to the objects of this character that is supposed to handle this model

	// Blits
	private Dictionary<BlitRule, List<GameObject>> blitRuleToBlitInstancesGOs;

	// Items
	private List<int> equippedItems;                                                                                    // ids of the equipped items
	/// <summary>
	/// Filled by SaveEquippedItems at session start. CheckNeededAndExcludedGOs compares it with
	/// equippedItems to find the items removed during the session.
	/// </summary>
	private List<int> lastEquippedItems;																				// ids of the previous items equipped
	/// <summary>
	/// Rebuilt by every CheckNeededAndExcludedGOs. The next session reads it to switch back on the
	/// objects hidden by items that have since been removed.
	/// </summary>
	private Dictionary<int, List<GameObject>> equippedItemsExcludedObjects;												// Holds the id of the equipped items that are supposed to cause the use of their excludedObjects, associated with the list of the casted object to set off (to avoid keeping searching for them)
	/// <summary>
	/// Stays null until SetWriteInstances or SetEquippedItemsAndWriteInstances runs. A blit rule
	/// with WriteText reads its text from this list at index WriteInstanceRef.
	/// </summary>
	private List<string> writeInstances;																				// Holds the texts to render in text render operations


	/// <summary>
	/// EquipModel adds a model's rules without duplicates and UnequipModel removes them. The blit
	/// diff treats this list as the target state.
	/// </summary>
	private List<BlitRule> currentlyEnabledBlitRules;																	// ids of the setup blit rules that are supposed to be currently enabled
	/// <summary>
	/// Snapshot taken by SaveEnabledBlitRules. UpdateBlitsPreparation diffs against it to find the
	/// rules that were added and the rules that were removed.
	/// </summary>
	private List<BlitRule> lastEnabledBlitRules;                                                                        // previous blitrules ids that were enabled

	/// <summary>
	/// UpdateBlitsPreparation sorts this queue by BlitPriority. UpdateBlits draws the rules from
	/// position blitsToBeAddedIdx onward and clears the queue once it reaches the end.
	/// </summary>
	private List<BlitRule> blitsToBeAdded = new List<BlitRule>();                                                       // Final list of BlitRules to update (everything will be blitted on top of what is already there)

	/// <summary>
	/// Times the rules drawn in delayed mode. It keeps adding up across rules and frames until it
	/// passes 10 ms and is reset.
	/// </summary>
	private Stopwatch sw = new Stopwatch();


	// Clashes
	private List<BlitRule> possiblyClashingBlitRules;																	// List of the blitrules that have possiblu been modified by material changes, and needs an update

	/// <summary>
	/// Records each render texture that BlitInstance created and installed. ApplyAppearances uses
	/// it to release and destroy those textures before it replaces the material of that slot.
	/// </summary>
	private Dictionary<Renderer, Dictionary<int, List<string>>> instantiatedRenderTextures;                             // Dictionary of the render textures we instantiated to do blits, in the form: <Dictionary Renderer, Dictionary materials index:List of Texture slots>

	/// <summary>
	/// Copy of the equipped ids and the texts, filled by SaveTempState and replayed by
	/// RestoreSavedTempState.
	/// </summary>
	private class SavedState {
		public List<int> EquippedItems;
		public List<string> WriteInstances;
	}
	/// <summary>
	/// Null until the first SaveTempState, and set back to null in OnDestroy.
	/// </summary>
	SavedState tmpSavedState;

	/// <summary>
	/// Filled by SetTempFallbackDictionary, which may run before Initialize. CheckTypesFallbacks
	/// prefers an entry here over the type's own UnequipFallback.
	/// </summary>
	Dictionary<CustomizationItemType, CustomizationItemData> tempFallbacks = null;			// Key: Type, Value: Item

	/// <summary>
	/// Filled by AddMeshesToAttach. Initialize hands the list to JointParentSetter and clears it,
	/// so meshes added after Initialize wait for the next Initialize.
	/// </summary>
	List<AttachableMesh> meshesToAttach = null;												// Meshes to instantiate and attach to hands and head when Initialize is called

	/// <summary>
	/// Handle of the running stress-test coroutine. It is null whenever the test is not running,
	/// and the toggle and stop methods rely on that.
	/// </summary>
	Coroutine stressTest;

	/// <summary>
	/// If no manager is found here, myManager stays null, Initialize returns at once and the
	/// handler stays uninitialized.
	/// </summary>
	void Awake()
    {
        initialized = false;
        tmpSavedState = null;
        myManager = Manager<CharacterCustomizationManager>.Get();
        if (myManager != null)
        {
            myManager.Subscribe(this);
        }

    }
    /// <summary>
    /// Advances the delayed blit queue each frame. While the queue is empty this only returns.
    /// </summary>
    void Update()
    {
		UpdateBlits(true);
    }

	/// <summary>
	/// Looks the manager up again instead of using the cached field before it unsubscribes.
	/// </summary>
	void OnDestroy()
	{
		tmpSavedState = null;

		myManager = Manager<CharacterCustomizationManager>.Get();
		if(myManager != null)
		{
			myManager.Unsubscribe(this);
		}
	}

	/// <summary>
	/// Can run more than once. Each run builds new lookup tables and an empty equipped list without
	/// switching off any objects, so state from an earlier run is dropped rather than undone.
	/// </summary>
	public void Initialize()
    {
		if(myManager == null)
		{
			return;
		}

		initialized = true;

		// Taken once here and used by every later IsEquippable(…, false) check.
		clientVersion = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);

		// Lookup tables and session state start empty on each Initialize, so equip calls made
		// before it cannot reach them.
		modelDataToInGameReferences = new Dictionary<CharacterCustomizationModelSO, CharacterCustomizationModelInGame>();
        blitRuleToBlitInstancesGOs = new Dictionary<BlitRule, List<GameObject>>();
        equippedItems = new List<int>();
		lastEquippedItems = new List<int>();
		equippedItemsExcludedObjects = new Dictionary<int, List<GameObject>>();

		currentlyEnabledBlitRules = new List<BlitRule>();
		lastEnabledBlitRules = new List<BlitRule>();

		possiblyClashingBlitRules = new List<BlitRule>();

		instantiatedRenderTextures = new Dictionary<Renderer, Dictionary<int, List<string>>>();

		// Kept if already present, because SetTempFallbackDictionary and AddMeshesToAttach can
		// fill these before Initialize.
		if(tempFallbacks == null)
		{
			tempFallbacks = new Dictionary<CustomizationItemType, CustomizationItemData>();
		}

		if(meshesToAttach == null)
		{
			meshesToAttach = new List<AttachableMesh>();
		}

		// Meshes stay queued when JointParentSetter is not assigned.
		if(meshesToAttach.Count > 0 && JointParentSetter != null)
		{
			JointParentSetter.InstantiateAndAttachChildren(meshesToAttach);
			meshesToAttach.Clear();
		}

		// Resolves every catalogue item usable by this character into object references, one time
		// per distinct model. The equip path then toggles objects without searching by name again.
		List<int> allItems = myManager.GetCustomizationItemIds();
		for (int i = 0; i < allItems.Count; i++)
		{
			CustomizationItemData newItem = myManager.GetCustomizationItem(allItems[i]);

			// Bitwise flag test. An item flagged 0b0110 passes for a character flag of 0b0010
			// because the AND is nonzero, and fails for 0b0001.
			if ((newItem.AvailableForCharacters & ThisCharacter) == 0 || newItem.Model == null)
			{
				continue;
			}

			// A model shared by several items is resolved only the first time it is met.
			if(modelDataToInGameReferences.ContainsKey(newItem.Model))
			{
				continue;
			}

			CharacterCustomizationModelInGame newModelInGame = new CharacterCustomizationModelInGame();
			Transform goTransform;

			// GO stays null when the name is empty or not found. EquipModel and the cleanup
			// methods skip a null GO.
			if (!string.IsNullOrEmpty(newItem.Model.GOName))
			{
				goTransform = GameUtils.FindChildRecursive(gameObject.transform, newItem.Model.GOName);
				if (goTransform != null)
				{
					newModelInGame.GO = goTransform.gameObject;
				}
			}

			// Each alternative object has its own condition objects. CheckAlternativeGOToUse later
			// switches it on when those conditions hold.
			if(newItem.Model.AlternativeGOs != null && newItem.Model.AlternativeGOs.Count > 0)
			{
				newModelInGame.AlternativeGO = new List<CharacterCustomizationModelInGame.GameObjectsRelation>();
				for (int j = 0; j < newItem.Model.AlternativeGOs.Count; j++)
				{
					CharacterCustomizationModelInGame.GameObjectsRelation gameObjectsRelation = new CharacterCustomizationModelInGame.GameObjectsRelation();
					// Single and Or both mean that one active condition object is enough. Any
					// other relation requires all of them to be active.
					gameObjectsRelation.ConditionsAreInOR = newItem.Model.AlternativeGOs[j].KConditionRelation == CharacterCustomizationModelSO.GameObjectsRelation.ConditionRelation.Or || newItem.Model.AlternativeGOs[j].KConditionRelation == CharacterCustomizationModelSO.GameObjectsRelation.ConditionRelation.Single;
					gameObjectsRelation.Conditions = new List<GameObject>();
					// Single takes its one condition from ConditionName, and the other relations
					// take them from the ConditionNames list. Names with no match are dropped, so
					// the condition list can come out shorter than the names or empty.
					if(newItem.Model.AlternativeGOs[j].KConditionRelation == CharacterCustomizationModelSO.GameObjectsRelation.ConditionRelation.Single)
					{
						goTransform = GameUtils.FindChildRecursive(gameObject.transform, newItem.Model.AlternativeGOs[j].ConditionName);
						if(goTransform != null)
						{
							gameObjectsRelation.Conditions.Add(goTransform.gameObject);
						}
					}
					else
					{
						for (int k = 0; k < newItem.Model.AlternativeGOs[j].ConditionNames.Count; k++)
						{
							goTransform = GameUtils.FindChildRecursive(gameObject.transform, newItem.Model.AlternativeGOs[j].ConditionNames[k]);
							if (goTransform != null)
							{
								gameObjectsRelation.Conditions.Add(goTransform.gameObject);
							}
						}
					}

					if (!string.IsNullOrEmpty(newItem.Model.AlternativeGOs[j].GOName))
					{
						goTransform = GameUtils.FindChildRecursive(gameObject.transform, newItem.Model.AlternativeGOs[j].GOName);
						if (goTransform != null)
						{
							gameObjectsRelation.GO = goTransform.gameObject;
						}
					}

					newModelInGame.AlternativeGO.Add(gameObjectsRelation);
				}
			}

			// Nulls are kept as placeholders so that RelatedGOs[i] stays aligned with
			// RelatedModelSpecsList[i], which EquipModel indexes together.
			if(newItem.Model.RelatedModelSpecsList != null && newItem.Model.RelatedModelSpecsList.Count > 0)
			{
				newModelInGame.RelatedGOs = new List<GameObject>();
				for (int j = 0; j < newItem.Model.RelatedModelSpecsList.Count; j++)
				{
					goTransform = GameUtils.FindChildRecursive(gameObject.transform, newItem.Model.RelatedModelSpecsList[j].RelatedGOName);
					if(goTransform != null)
					{
						newModelInGame.RelatedGOs.Add(goTransform.gameObject);
					}
					else
					{
						newModelInGame.RelatedGOs.Add(null);
					}
				}
			}

			// One inner list per NeededObjects entry, index-aligned, with nulls for names that
			// were not found. An entry whose GONames is null gets an empty inner list, which keeps
			// the outer indexes aligned.
			if (newItem.Model.NeededObjects != null && newItem.Model.NeededObjects.Count > 0)
			{
				newModelInGame.NeededGOs = new List<List<GameObject>>();
				for (int j = 0; j < newItem.Model.NeededObjects.Count; j++)
				{
					newModelInGame.NeededGOs.Add(new List<GameObject>());
					if(newItem.Model.NeededObjects[j].GONames != null)
					{
						for (int k = 0; k < newItem.Model.NeededObjects[j].GONames.Count; k++)
						{
							goTransform = GameUtils.FindChildRecursive(gameObject.transform, newItem.Model.NeededObjects[j].GONames[k]);
							if (goTransform != null)
							{
								newModelInGame.NeededGOs[j].Add(goTransform.gameObject);
							}
							else
							{
								newModelInGame.NeededGOs[j].Add(null);
							}
						}
					}
				}
			}

			// Same layout as NeededGOs. CheckNeededAndExcludedGOs indexes ExcludedGOs by the
			// position of the chosen ExcludedObjects entry.
			if (newItem.Model.ExcludedObjects != null && newItem.Model.ExcludedObjects.Count > 0)
			{
				newModelInGame.ExcludedGOs = new List<List<GameObject>>();
				for (int j = 0; j < newItem.Model.ExcludedObjects.Count; j++)
				{
					newModelInGame.ExcludedGOs.Add(new List<GameObject>());
					if(newItem.Model.ExcludedObjects[j].GONames != null)
					{
						for (int k = 0; k < newItem.Model.ExcludedObjects[j].GONames.Count; k++)
						{
							goTransform = GameUtils.FindChildRecursive(gameObject.transform, newItem.Model.ExcludedObjects[j].GONames[k]);
							if (goTransform != null)
							{
								newModelInGame.ExcludedGOs[j].Add(goTransform.gameObject);
							}
							else
							{
								newModelInGame.ExcludedGOs[j].Add(null);
							}
						}
					}
				}
			}

			// Objects that receive copies of this model's materials in
			// CheckRuntimeMaterialSharingObjects. Nulls keep positions aligned with the names.
			if (newItem.Model.RuntimeMaterialSharingGOs != null && newItem.Model.RuntimeMaterialSharingGOs.Count > 0)
			{
				newModelInGame.RuntimeMaterialSharingGOs = new List<GameObject>();
				for (int j = 0; j < newItem.Model.RuntimeMaterialSharingGOs.Count; j++)
				{
					goTransform = GameUtils.FindChildRecursive(gameObject.transform, newItem.Model.RuntimeMaterialSharingGOs[j]);
					if (goTransform != null)
					{
						newModelInGame.RuntimeMaterialSharingGOs.Add(goTransform.gameObject);
					}
					else
					{
						newModelInGame.RuntimeMaterialSharingGOs.Add(null);
					}
				}
			}

			// Maps each blit rule to the object of each of its blit instances, aligned with
			// BlitInstances. A rule with no instances maps to null, and the blit code skips null
			// entries.
			if(newItem.Model.BlitRulesList != null && newItem.Model.BlitRulesList.Count > 0)
			{
				for (int j = 0; j < newItem.Model.BlitRulesList.Count; j++)
				{
					BlitRule targetBlitRule = newItem.Model.BlitRulesList[j];

					List<GameObject> newBlitInstancesGOs;
					if (targetBlitRule.BlitInstances != null && targetBlitRule.BlitInstances.Count > 0)
					{
						newBlitInstancesGOs = new List<GameObject>();
						for (int k = 0; k < targetBlitRule.BlitInstances.Count; k++)
						{
							goTransform = GameUtils.FindChildRecursive(gameObject.transform, targetBlitRule.BlitInstances[k].GoName);
							if (goTransform != null)
							{
								newBlitInstancesGOs.Add(goTransform.gameObject);
							}
							else
							{
								newBlitInstancesGOs.Add(null);
							}
						}
					}
					else
					{
						newBlitInstancesGOs = null;
					}

					// Dictionary.Add throws on a duplicate key, so a BlitRule may appear in only
					// one resolved model's list.
					blitRuleToBlitInstancesGOs.Add(targetBlitRule, newBlitInstancesGOs);
				}
			}

			// The model is registered even when none of its names resolved. IsEquippable(…, false)
			// and EquipModel only check that the key exists.
			modelDataToInGameReferences.Add(newItem.Model, newModelInGame);
		}

		// CHEAT: Random equip of all item types
		if (RandomEquipAtStart)
		{
			// Runs only after the tables are built, because RandomEquip goes through
			// SetEquippedItems and the equip path, which read them.
			RandomEquip();
		}

		// Raised only when Initialize gets past the manager check.
		if (this.OnInitializationFinished != null)
        {
            this.OnInitializationFinished.Invoke(this, null);
        }
	}

	/// <summary>
	/// EquipInternal opens a session for this single item and finalizes it, unless the item is
	/// rejected first.
	/// </summary>
	public bool Equip(CustomizationItemData customizationItem)
	{
		if (!initialized || myManager == null)
		{
			return false;
		}
		return EquipInternal(customizationItem);
	}

	public bool Equip(int customizationItemId)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}

		CustomizationItemData item = myManager.GetCustomizationItem(customizationItemId);
		if(item == null)
		{
			return false;
		}
		return EquipInternal(item);
	}

	/// <summary>
	/// Each id is equipped in its own session, so FinalizeSession runs once per id that succeeds.
	/// Returns -1 on a null list or before Initialize, otherwise the number equipped; ids already
	/// equipped or not equippable are not counted.
	/// </summary>
	public int EquipList(List<int> ids)
	{
		if(!initialized || myManager == null || ids == null)
		{
			return -1;
		}

		int idsEquipped = 0;
		for(int i = 0; i < ids.Count; i++)
		{
			if(Equip(ids[i]))
			{
				idsEquipped++;
			}
		}

		return idsEquipped;
	}

	/// <summary>
	/// Also returns true when the item was not equipped, because UnequipInternal treats that as
	/// nothing to do.
	/// </summary>
	public bool Unequip(CustomizationItemData customizationItem)
	{
		if (!initialized || myManager == null)
		{
			return false;
		}

		return UnequipInternal(customizationItem);
	}

	public bool Unequip(int customizationItemId)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}

		CustomizationItemData item = myManager.GetCustomizationItem(customizationItemId);
		if(item == null)
		{
			return false;
		}
		return UnequipInternal(item);
	}
	
	/// <summary>
	/// Looks the item up by id and returns false for an unknown id.
	/// </summary>
	public bool IsEquippable(int customizationItemId, bool inTheory)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}

		CustomizationItemData item = myManager.GetCustomizationItem(customizationItemId);
		if(item == null)
		{
			return false;
		}
		return IsEquippable(item, inTheory);
	}

	/// <summary>
	/// With inTheory true, the item only needs a model or OtherModel and a flag shared with this
	/// character. With false it also needs the client version inside its window and either
	/// OtherModel or a model resolved by Initialize.
	/// </summary>
	public bool IsEquippable(CustomizationItemData customizationItem, bool inTheory)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}

		// A MaxClientVersion of 0 or less means no upper bound. With client 5: Min 3 and Max 0
		// passes, Min 3 and Max 4 fails, and Min 6 fails.
		return
			customizationItem != null &&																				// There's an item
			(customizationItem.Model != null || customizationItem.OtherModel != null) &&								// it has its model
			(customizationItem.AvailableForCharacters & ThisCharacter) != 0 &&											// It's for this character
			(inTheory || ((customizationItem.MinClientVersion <= clientVersion && (customizationItem.MaxClientVersion >= clientVersion || customizationItem.MaxClientVersion <= 0))	// the client version should be valid
				&& (customizationItem.OtherModel != null || modelDataToInGameReferences.ContainsKey(customizationItem.Model))));				// and there should be links to the object that handles it
	}

	/// <summary>
	/// Checks only the equipped id list and does not look the item up in the manager.
	/// </summary>
	public bool IsEquipped(int customizationItemId)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}

		return equippedItems.Contains(customizationItemId);
	}
	/// <summary>
	/// Resolves the name through the manager. An unknown name returns false.
	/// </summary>
	public bool IsEquipped(string customizationItemModelName)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}
		CustomizationItemData targetItem = myManager.GetCustomizationItem(customizationItemModelName);

		return targetItem != null && equippedItems.Contains(targetItem.ID);
	}

	/// <summary>
	/// True when any item listed under the type is currently equipped. This is a linear scan of
	/// equippedItems for each item of the type.
	/// </summary>
	public bool IsTypeEquipped(int customizationItemTypeId)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}

		CustomizationItemType type = myManager.GetCustomizationItemType(customizationItemTypeId);
		if(type == null || type.ItemsWithThisType == null)
		{
			return false;
		}
		for (int i = 0; i < type.ItemsWithThisType.Count; i++)
		{
			if(equippedItems.Contains(type.ItemsWithThisType[i].ID))
			{
				return true;
			}
		}
		return false;
	}
	public bool IsTypeEquipped(string customizationItemTypeName)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}
		CustomizationItemType type = myManager.GetCustomizationItemType(customizationItemTypeName);
		if(type == null || type.ItemsWithThisType == null)
		{
			return false;
		}
		for (int i = 0; i < type.ItemsWithThisType.Count; i++)
		{
			if(equippedItems.Contains(type.ItemsWithThisType[i].ID))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reads customizationItem.ID directly, so the argument must not be null.
	/// </summary>
	public bool IsEquipped(CustomizationItemData customizationItem)
	{
		if(!initialized || myManager == null)
		{
			return false;
		}

		return equippedItems.Contains(customizationItem.ID);
	}
	
	/// <summary>
	/// With createSession false the caller must already have opened a session and will finalize it
	/// itself; SetEquippedItems uses it that way. forceEmpty only matters with createSession true,
	/// where it turns off fallback equipping so the character can end up wearing nothing.
	/// </summary>
	public void UnequipAll(bool createSession = true, bool forceEmpty = false) 
	{
		if(!initialized || myManager == null || equippedItems == null || equippedItems.Count == 0)
		{
			return;
		}

		if(createSession)
		{
			InitializeSession();
		}

		// Each pass unequips whatever id comes first. UnequipInternal removes that id from
		// equippedItems when it succeeds, which shortens the list.
		while(equippedItems.Count > 0)
		{
			UnequipInternal(myManager.GetCustomizationItem(equippedItems[0]), true);
		}

		// Fallbacks are skipped when forceEmpty is set. Blits are queued for the delayed path
		// rather than drawn at once.
		if (createSession)
		{
			FinalizeSession(!forceEmpty, false, false, false);
		}
	}

	/// <summary>
	/// Switches off the main and alternative objects of every resolved model, whether or not it is
	/// equipped. After it runs, only the items equipped next will be visible.
	/// </summary>
	void ForceCleanupAllItems()
	{
		if(!initialized || myManager == null)
		{
			return;
		}

		List<int> allItems = myManager.GetCustomizationItemIds();
		for (int i = 0; i < allItems.Count; i++)
		{
			CustomizationItemData item = myManager.GetCustomizationItem(allItems[i]);
			if(item != null && item.Model != null && modelDataToInGameReferences.ContainsKey(item.Model))
			{
				ForceCleanupItem(modelDataToInGameReferences[item.Model]);
			}
		}
	}

	/// <summary>
	/// Only deactivates objects. Materials, blit rules and the equipped list are left as they are.
	/// </summary>
	void ForceCleanupItem(CharacterCustomizationModelInGame modelInGame)
	{
		if (modelInGame.GO != null && modelInGame.GO.activeSelf)
		{
			modelInGame.GO.SetActive(false);
		}
		if (modelInGame.AlternativeGO != null)
		{
			for (int i = 0; i < modelInGame.AlternativeGO.Count; i++)
			{
				if (modelInGame.AlternativeGO[i].GO != null && modelInGame.AlternativeGO[i].GO.activeSelf)
				{
					modelInGame.AlternativeGO[i].GO.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the whole equipped set with one the manager generates for this character,
	/// optionally for a given bot level, through SetEquippedItems.
	/// </summary>
	[CheatAttribute("character_cust/random_equip", "Randomly select one customization item of each type")]
    public void RandomEquip(int? botLevel = null)
	{
		if(!initialized || myManager == null)
		{
			return;
		}

		List<int> newEquippedItems;
		if (botLevel == null)
		{
			newEquippedItems = myManager.GenerateRandomEquipmentSet(ThisCharacter);
		}
		else
		{
			newEquippedItems = myManager.GenerateRandomEquipmentSet(ThisCharacter, (int)botLevel);
		}

		SetEquippedItems(newEquippedItems);
	}
	
	/// <summary>
	/// Copies the values into lists owned by the snapshot, so later equips and text changes do not
	/// alter it. Both lists are reused and cleared on later saves.
	/// </summary>
	public void SaveTempState()
	{
		if(!initialized || myManager == null)
		{
			return;
		}

		if (tmpSavedState == null)
		{
			tmpSavedState = new SavedState();
			tmpSavedState.EquippedItems = new List<int>();
			tmpSavedState.WriteInstances = new List<string>();
		}
		else
		{
			tmpSavedState.EquippedItems.Clear();
			tmpSavedState.WriteInstances.Clear();
		}

		for (int i = 0; i < equippedItems.Count; i++)
		{
			tmpSavedState.EquippedItems.Add(equippedItems[i]);
		}
		for (int i = 0; writeInstances != null && i < writeInstances.Count; i++)
		{
			tmpSavedState.WriteInstances.Add(writeInstances[i]);
		}
	}
	
	/// <summary>
	/// Does nothing when no snapshot exists. A snapshot made by SaveTempState has both lists, so it
	/// is replayed in one session through SetEquippedItemsAndWriteInstances.
	/// </summary>
	public void RestoreSavedTempState()
	{
		if(!initialized || myManager == null)
		{
			return;
		}

		// The else branch restores only what is present and runs a separate pass for each.
		if(tmpSavedState != null && tmpSavedState.EquippedItems != null)
		{
			if (tmpSavedState.EquippedItems != null && tmpSavedState.WriteInstances != null)
			{
				SetEquippedItemsAndWriteInstances(tmpSavedState.EquippedItems, tmpSavedState.WriteInstances);
			}
			else
			{
				if (tmpSavedState.EquippedItems != null)
				{
					SetEquippedItems(tmpSavedState.EquippedItems);
				}

				if (tmpSavedState.WriteInstances != null)
				{
					SetWriteInstances(tmpSavedState.WriteInstances);
				}
			}
		}
    }

	/// <summary>
	/// The first call starts the coroutine and stores its handle. The next call stops it and clears
	/// the handle.
	/// </summary>
	[CheatAttribute("character_cust/stress_test", "Toggles the repeated equip of different items")]
    public void ToggleStressTest()
	{
		if(stressTest == null)
		{
			stressTest = StartCoroutine(StressTestCoroutine());
		}
		else
		{
			StopCoroutine(stressTest);
			stressTest = null;
		}
	}

	[CheatAttribute("character_cust/stress_test_stop", "Stop stress test")]
    public void StopStressTest()
	{
		if (stressTest != null)
		{
			StopCoroutine(stressTest);
			stressTest = null;
		}
	}

	/// <summary>
	/// Re-equips a random set every 0.25 s, starting at level 25 and raising the level by one every
	/// 10 sets, which is one level per 2.5 s. It loops until it is stopped.
	/// </summary>
	public IEnumerator StressTestCoroutine()
	{
		int lv = 25;
		int lvChange = 0;
		while(true)
		{
			lvChange++;
			RandomEquip(lv);
			if(lvChange >= 10)
			{
				lv++;
				lvChange = 0;
			}
			yield return new WaitForSeconds(.25f);
		}
	}

	/// <summary>
	/// Replaces the equipped set inside one session. It clears everything, switches off all model
	/// objects, then equips each id with isInternalLoop set so that no nested sessions open.
	/// Returns -1 before Initialize, 0 for a null list, otherwise the count equipped; duplicate or
	/// unknown ids are not counted.
	/// </summary>
	public int SetEquippedItems(List<int> equippedItems)
    {
		if(!initialized || myManager == null)
		{
			return -1;
		}

		int itemsAdded = 0;

		if(equippedItems == null)
		{
			return itemsAdded;
		}

		// The session opens before UnequipAll, so the snapshot still holds the old items and blit
		// rules and the later diff can see what was removed.
		InitializeSession();
		UnequipAll(false, true);
		ForceCleanupAllItems();

		for(int i = 0; i < equippedItems.Count; i++)
		{
			CustomizationItemData targetItem = myManager.GetCustomizationItem(equippedItems[i]);
			if(targetItem == null)
			{
				continue;
			}
			if(EquipInternal(targetItem, null, true))
			{
				itemsAdded++;
			}
		}

		// Fallbacks on and blits queued. The blits are drawn in this call when
		// AllowDelayedBlitting is off, and by Update over several frames when it is on.
		FinalizeSession(true, true, !AllowDelayedBlitting, false);

		return itemsAdded;
	}

	/// <summary>
	/// Replaces the texts without changing items, and values must not be null. The blit-rule
	/// snapshot is taken just before the diff, so no rules count as added or removed, and every
	/// index is marked changed so each enabled text rule is redrawn at once.
	/// </summary>
	public void SetWriteInstances(List<string> values)
	{
		if(!initialized || myManager == null)
		{
			return;
		}

		if (writeInstances != null)
		{
			writeInstances.Clear();
		}
		else
		{
			writeInstances = new List<string>();
		}

		// Copies the strings into the handler's own list, so later changes to the caller's list do
		// not reach it.
		writeInstances.AddRange(values);

		// With the snapshot equal to the current rules, only text rules and rules sharing their
		// targets are queued.
		SaveEnabledBlitRules();

		List<int> indexes = new List<int>();

		for (int i = 0; i < writeInstances.Count; i++)
		{
			indexes.Add(i);
		}

		UpdateBlitsPreparation(indexes, true);
	}

	/// <summary>
	/// Same as SetEquippedItems, except that the texts are replaced before FinalizeSession. The
	/// text rules are then redrawn in the same blit pass as the item changes, and writeInstances
	/// must not be null.
	/// </summary>
	public int SetEquippedItemsAndWriteInstances(List<int> equippedItems, List<string> writeInstances)
	{
		if (!initialized || myManager == null)
		{
			return -1;
		}

		int itemsAdded = 0;

		if (equippedItems == null)
		{
			return itemsAdded;
		}

		InitializeSession();
		UnequipAll(false, true);
		ForceCleanupAllItems();

		for (int i = 0; i < equippedItems.Count; i++)
		{
			CustomizationItemData targetItem = myManager.GetCustomizationItem(equippedItems[i]);
			if (targetItem == null)
			{
				continue;
			}
			if (EquipInternal(targetItem, null, true))
			{
				itemsAdded++;
			}
		}

		// The handler's own list is refilled in place. The parameter shadows the field here, hence
		// the explicit this.
		if (this.writeInstances != null)
		{
			this.writeInstances.Clear();
		}
		else
		{
			this.writeInstances = new List<string>();
		}

		this.writeInstances.AddRange(writeInstances);

		// The last argument marks every text index as changed, so text rules are redrawn with the
		// new strings.
		FinalizeSession(true, true, !AllowDelayedBlitting, true);

		return itemsAdded;
	}
	
	/// <summary>
	/// Returns the live list, not a copy. Changing it changes the handler's state without any
	/// session.
	/// </summary>
	public List<int> GetEquippedItems()
	{
		if(!initialized || myManager == null)
		{
			return null;
		}

		return equippedItems; 
	}

	/// <summary>
	/// Returns null before Initialize or for an unknown type, and an empty list when nothing of
	/// that type is equipped.
	/// </summary>
	public List<CustomizationItemData> GetEquippedItemsOfType(int customizationItemTypeId)
	{
		if(!initialized || myManager == null)
		{
			return null;
		}

		List<CustomizationItemData> itemsList = new List<CustomizationItemData>(); 
		CustomizationItemType type = myManager.GetCustomizationItemType(customizationItemTypeId);
		if(type == null || type.ItemsWithThisType == null)
		{
			return null;
		}
		for (int i = 0; i < type.ItemsWithThisType.Count; i++)
		{
			if(equippedItems.Contains(type.ItemsWithThisType[i].ID))
			{
				itemsList.Add(type.ItemsWithThisType[i]);
			}
		}

		return itemsList;
	}

	/// <summary>
	/// Each pair is a type id (First) and an item id (Second). A null or empty list leaves the
	/// current table untouched, pairs whose type or item is unknown are dropped, and a later pair
	/// for the same type overwrites an earlier one.
	/// </summary>
	public void SetTempFallbackDictionary(List<DALTETEC.Core.Tuple<int, int>> fallbacks)
	{
		if(fallbacks == null || fallbacks.Count == 0 || myManager == null)
		{
			return;
		}

		if(tempFallbacks == null)
		{
			tempFallbacks = new Dictionary<CustomizationItemType, CustomizationItemData>();
		}
		else
		{
			tempFallbacks.Clear();
		}
		for(int i = 0; i < fallbacks.Count; i++)
		{
			CustomizationItemType targetType = myManager.GetCustomizationItemType(fallbacks[i].First);
			CustomizationItemData targetitem = myManager.GetCustomizationItem(fallbacks[i].Second);

			if(targetType != null && targetitem != null)
			{
				// The indexer overwrites, so the last pair wins for a repeated type.
				tempFallbacks[targetType] = targetitem;
			}
		}
	}

	/// <summary>
	/// Inverse of SetTempFallbackDictionary, giving type id and item id pairs. tempFallbacks must
	/// already exist, created by Initialize or by a SetTempFallbackDictionary call with data.
	/// </summary>
	public List<DALTETEC.Core.Tuple<int, int>> GetTempFallbackDictionary()
	{
		List<DALTETEC.Core.Tuple<int, int>> storedDictionary = new List<DALTETEC.Core.Tuple<int, int>>();
		foreach(KeyValuePair<CustomizationItemType, CustomizationItemData> kvp in tempFallbacks)
		{
			storedDictionary.Add(new DALTETEC.Core.Tuple<int, int>(kvp.Key.ID, kvp.Value.ID));
		}
		return storedDictionary;
	}

	/// <summary>
	/// Returns the live list, which is null until texts have been set.
	/// </summary>
	public List<string> GetWritingInstances()
	{
		if(!initialized || myManager == null)
		{
			return null;
		}

		return writeInstances;
	}

	/// <summary>
	/// Queued only. The meshes are attached at the next Initialize, and only when JointParentSetter
	/// is assigned there.
	/// </summary>
	public void AddMeshesToAttach(List<AttachableMesh> newAttachableMeshes)
	{
		if(meshesToAttach == null)
		{
			meshesToAttach = new List<AttachableMesh>();
		}

		meshesToAttach.AddRange(newAttachableMeshes);
	}

	/// <summary>
	/// recursionIds tracks the chain of needed items being equipped. The outermost call, with null,
	/// opens a session unless isInternalLoop is set, and it finalizes that session once the chain
	/// is done. Exclusive types, excluded types and excluded items are removed before needed items
	/// are added and the model is shown.
	/// </summary>
	bool EquipInternal(CustomizationItemData item, List<int> recursionIds = null, bool isInternalLoop = false)
	{
		if (!IsEquippable(item, true) || IsEquipped(item))
		{
			return false;
		}

		// The item passes the basic checks but fails on version or on an unresolved model. Its
		// DefaultItem is tried instead, then its group's DefaultItem, and the substitute is not
		// checked again for equippability here.
		if (!IsEquippable(item, false))
		{
			// This item is not equippable because of a client version mismatch, but it has an alternative to it that could be equipped
			CustomizationItemData alternative = null;
			if(item.DefaultItem != null)
			{
				alternative = item.DefaultItem;
			}
			else if(item.Group != null && item.Group.DefaultItem != null)
			{
				alternative = item.Group.DefaultItem;
			}

			if(alternative == null)
			{
				return false;
			}

			item = alternative;

			if (IsEquipped(item))
			{
				return false;
			}
		}

		// Only the outermost call reaches this branch, so only it creates the list and opens the
		// session.
		if(recursionIds == null)
		{
			recursionIds = new List<int>();
			if(!isInternalLoop)
			{
				InitializeSession();
			}
		}
		else if(recursionIds.Contains(item.ID))
		{
			return false;
		}
		
		// The id is on the chain only while its needed items are processed and is removed below.
		// For a cycle A needs B and B needs A, B's attempt to equip A finds A's id and stops.
		recursionIds.Add(item.ID);

		if(item.Type != null)
		{
			// Every item of the same type is unequipped first, so the type ends up holding only
			// this item. The item itself is not yet equipped, so UnequipInternal returns early for
			// it.
			if (item.Type.ComboCriteria == CustomizationItemTypeComboCriteria.Exclusive || item.Type.ComboCriteria == CustomizationItemTypeComboCriteria.Single)
			{
				for (int i = 0; i < item.Type.ItemsWithThisType.Count; i++)
				{
					UnequipInternal(item.Type.ItemsWithThisType[i], true);
				}
			}

			// Clears every item of each excluded type. Null type entries are skipped.
			if (item.Type.ExcludedTypes != null)
			{
				for (int i = 0; i < item.Type.ExcludedTypes.Length; i++)
				{
					if(item.Type.ExcludedTypes[i] == null)
					{
						continue;
					}
					for (int j = 0; j < item.Type.ExcludedTypes[i].ItemsWithThisType.Count; j++)
					{
						UnequipInternal(item.Type.ExcludedTypes[i].ItemsWithThisType[j], true);
					}
				}
			}

			// Unequips each specifically excluded item, all inside the current session.
			if (item.Type.ExcludedItems != null)
			{
				for (int i = 0; i < item.Type.ExcludedItems.Length; i++)
				{
					UnequipInternal(item.Type.ExcludedItems[i], true);
				}
			}

			// Only for direct equips, not for loops such as SetEquippedItems or fallbacks. Model
			// is non-null here, because IsEquippable requires a model or an OtherModel and
			// OtherModel is null.
			if(!isInternalLoop && item.OtherModel == null && item.Model.UnequipWhenManuallyEquipped != null)
			{
				for (int i = 0; i < item.Model.UnequipWhenManuallyEquipped.Count; i++)
				{
					CustomizationItemData targetItem = myManager.GetCustomizationItem(item.Model.UnequipWhenManuallyEquipped[i]);
					if(targetItem != null)
					{
						UnequipInternal(targetItem, true);
					}
				}
			}

			// Needed items that are missing are equipped with the shared chain, so they do not
			// open their own sessions. A null entry reaches EquipInternal and fails its
			// IsEquippable check.
			if (item.Type.NeededItems != null)
			{
				for (int i = 0; i < item.Type.NeededItems.Length; i++)
				{
					if(item.Type.NeededItems[i] == null || !equippedItems.Contains(item.Type.NeededItems[i].ID))
					{
						EquipInternal(item.Type.NeededItems[i], recursionIds);
					}
				}
			}
		}

		// Removed before the count check below. A count of zero then means this is the outermost
		// call.
		recursionIds.Remove(item.ID);

		// Items with OtherModel count as equipped without touching any object here.
		bool success = item.OtherModel != null || EquipModel(item.Model);

		if (success)
		{
			equippedItems.Add(item.ID);

			// Nested needed-item equips still have their parent on the chain, so only the
			// outermost non-loop call finalizes the session.
			if(recursionIds.Count == 0 && !isInternalLoop)
			{
				FinalizeSession(true, true, true, false);
			}

			// Fires for each item that becomes equipped, including needed items and fallbacks,
			// with the character flag cast to int.
			if (OnItemEquipped != null)
			{
				OnItemEquipped((int)ThisCharacter, item.ID);
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false only when the model was not resolved by Initialize. A missing GO still counts
	/// as success, and its blit rules are still enabled.
	/// </summary>
	bool EquipModel(CharacterCustomizationModelSO modelSO)
	{
		if(!modelDataToInGameReferences.ContainsKey(modelSO))
		{
			return false;
		}

		CharacterCustomizationModelInGame inGame = modelDataToInGameReferences[modelSO];

		if(inGame.GO != null)
		{
			inGame.GO.SetActive(true);
			if(modelSO.AppearancesList != null && modelSO.AppearancesList.Count > 0)
			{
				Renderer renderer = inGame.GO.GetComponent<Renderer>();
				if(renderer == null)
				{
					renderer = inGame.GO.GetComponentInChildren<Renderer>();
				}

				List<int> modifiedMaterials = ApplyAppearances(renderer, modelSO.AppearancesList, modelSO);
				// Replacing a material slot discards whatever earlier blits drew into it, so the
				// rules that drew there are marked for redrawing.
				CheckBlitClashesWithModifiedMaterials(modelSO.GOName, modifiedMaterials);
			}
			ApplyModificationForTrailRenderer(inGame, modelSO);
		}
		
		// These rules take effect only when the session's diff runs in UpdateBlitsPreparation.
		if(modelSO.BlitRulesList != null)
		{
			for (int i = 0; i < modelSO.BlitRulesList.Count; i++)
			{
				if(!currentlyEnabledBlitRules.Contains(modelSO.BlitRulesList[i]))
				{
					currentlyEnabledBlitRules.Add(modelSO.BlitRulesList[i]);
				}
			}
		}

		if(modelSO.RelatedModelSpecsList != null)
		{
			for (int i = 0; i < modelSO.RelatedModelSpecsList.Count; i++)
			{
				// Stops if the spec list grew after Initialize built RelatedGOs. Null entries for
				// names that were not found are skipped.
				if(inGame.RelatedGOs.Count <= i)
				{
					break;
				}
				if(inGame.RelatedGOs[i] != null && modelSO.RelatedModelSpecsList[i].AppearancesList != null && modelSO.RelatedModelSpecsList[i].AppearancesList.Count > 0)
				{
					Renderer renderer = inGame.RelatedGOs[i].GetComponent<Renderer>();
					if (renderer == null)
					{
						renderer = inGame.RelatedGOs[i].GetComponentInChildren<Renderer>();
					}

					List<int> modifiedMaterials = ApplyAppearances(renderer, modelSO.RelatedModelSpecsList[i].AppearancesList, modelSO);
					CheckBlitClashesWithModifiedMaterials(modelSO.RelatedModelSpecsList[i].RelatedGOName, modifiedMaterials);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Returns false when the item fails the basic equippability check, and true when it simply is
	/// not equipped. Outside a loop it opens and finalizes its own session.
	/// </summary>
	bool UnequipInternal(CustomizationItemData item, bool isInternalLoop = false, int officialKitHashRecursion = -1)
	{
		if (!IsEquippable(item, true))
		{
			return false;
		}
		// Not equipped means there is nothing to undo, which the UnequipAll and exclusion loops
		// rely on.
		if(!IsEquipped(item))
		{
			return true;
		}
		if(!isInternalLoop)
		{
			InitializeSession();
		}

		bool success = item.OtherModel != null || UnequipModel(item.Model);

		if (success)
		{
			equippedItems.Remove(item.ID);

			if(!isInternalLoop)
			{
				FinalizeSession(true, true, true, false);
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Disables the model's blit rules and hides its main and alternative objects. The materials
	/// set by ApplyAppearances stay on the renderers.
	/// </summary>
	bool UnequipModel(CharacterCustomizationModelSO modelSO)
	{
		if(!modelDataToInGameReferences.ContainsKey(modelSO))
		{
			return false;
		}

		CharacterCustomizationModelInGame inGame = modelDataToInGameReferences[modelSO];

		if(modelSO.BlitRulesList != null)
		{
			for (int i = 0; i < modelSO.BlitRulesList.Count; i++)
			{
				if(currentlyEnabledBlitRules.Contains(modelSO.BlitRulesList[i]))
				{
					currentlyEnabledBlitRules.Remove(modelSO.BlitRulesList[i]);
				}
			}
		}

		if (inGame.GO != null)
		{
			inGame.GO.SetActive(false);
		}
		// Every alternative object of the model is hidden, whichever of them was active.
		if(inGame.AlternativeGO != null && inGame.AlternativeGO.Count > 0)
		{
			for (int i = 0; i < inGame.AlternativeGO.Count; i++)
			{
				if(inGame.AlternativeGO[i].GO != null)
				{
					inGame.AlternativeGO[i].GO.SetActive(false);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Appearance i applies to material slot i, and appearances beyond the slot count are ignored:
	/// three appearances on a two-slot renderer change slots 0 and 1. Returns the indexes of the
	/// slots whose material, texture or extra textures changed, which callers use to find blit
	/// rules to redraw.
	/// </summary>
	List<int> ApplyAppearances(Renderer renderer, List<CharacterCustomizationModelSO.Appearance> appearances, CharacterCustomizationModelSO requestor)
	{
		List<int> modifiedMaterials = new List<int>();
		if(renderer != null && appearances != null)
		{
			// In Unity this getter returns the renderer's own material instances, so destroying
			// them below does not touch the assets.
			Material[] materials = renderer.materials;
			if(materials != null)
			{
				for (int i = 0; i < appearances.Count; i++)
				{
					// The same slot-count limit as in the second loop below.
					if(materials.Length <= i)
                    {
						break;
                    }
					if (appearances[i].Material != null)
					{
						if(materials[i] != null)
						{
							// Remove instantiated render textures from the material, if any (just to be sure we're not leaving render textures hooked)
							if(instantiatedRenderTextures.ContainsKey(renderer) && instantiatedRenderTextures[renderer].ContainsKey(i))
							{
								for (int j = 0; j < instantiatedRenderTextures[renderer][i].Count; j++)
								{
									RenderTexture targetRT = materials[i].GetTexture(instantiatedRenderTextures[renderer][i][j]) as RenderTexture;
									if(targetRT != null)
									{
										targetRT.Release();
										UnityEngine.Object.Destroy (targetRT);
									}
								}
								instantiatedRenderTextures[renderer].Remove(i);
							}
							// The previous per-renderer instance is destroyed before the slot is
							// overwritten. Any render textures BlitInstance created for this slot
							// are released and destroyed first.
							UnityEngine.Object.Destroy(materials[i]);
						}
						// The appearance's material goes into the slot. Setting properties through
						// renderer.materials afterwards writes them to this renderer's own
						// instances.
						materials[i] = appearances[i].Material;
						MATERIAL_INST++;
						modifiedMaterials.Add(i);
					}
                }
                // Assigning the array applies the new materials to the renderer.
                renderer.materials = materials;

				// Material properties need to be setted after having modified the materials in the "materials" array
				for (int i = 0; i < appearances.Count; i++)
				{
					if (renderer.materials.Length <= i)
                    {
                        break;
                    }
					if (appearances[i].MainTexture != null)
					{
						// _Texture is preferred over _MainTex. If the shader has neither, nothing
						// is set, but the slot is still reported as modified.
						if (renderer.materials[i].HasProperty("_Texture"))
						{
							renderer.materials[i].SetTexture("_Texture", appearances[i].MainTexture);
						}
						else if (renderer.materials[i].HasProperty("_MainTex"))
						{
							renderer.materials[i].SetTexture("_MainTex", appearances[i].MainTexture);
						}
						if (!modifiedMaterials.Contains(i))
						{
							modifiedMaterials.Add(i);
						}
					}
					// Each extra texture is set by its property name, with no HasProperty check.
					if(appearances[i].OtherTextures != null)
					{
						bool addedModifiedMaterialIndex = false;
						for (int j = 0; j < appearances[i].OtherTextures.Count; j++)
						{
							renderer.materials[i].SetTexture(appearances[i].OtherTextures[j].TextureName, appearances[i].OtherTextures[j].Texture);
							addedModifiedMaterialIndex = true;
						}

						if (addedModifiedMaterialIndex && !modifiedMaterials.Contains(i))
						{
							modifiedMaterials.Add(i);
						}
					}
					// The tint goes to CustomTintName when IsCustomTintName is set, otherwise to
					// _Color. Specular goes to _SpecularColor in both cases.
					if (appearances[i].SetTint)
					{
						if(appearances[i].IsCustomTintName)
						{
							renderer.materials[i].SetColor(appearances[i].CustomTintName, appearances[i].Tint);
							renderer.materials[i].SetColor("_SpecularColor", appearances[i].Specular);
						}
						else
						{
							renderer.materials[i].SetColor("_Color", appearances[i].Tint);
							renderer.materials[i].SetColor("_SpecularColor", appearances[i].Specular);
						}
						
					}
				}
			}

			// Notify potential material sharers that the main material has been modified
			MaterialSharer matShare = renderer.GetComponent<MaterialSharer>();
			// Only a MaterialSharer on the renderer's own object is notified.
			if(matShare != null)
			{
				matShare.OnMaterialChanged();
			}
		}

		return modifiedMaterials;
	}

	/// <summary>
	/// Called only when the model has a GO. A model flagged as a trail gets the settings from its
	/// TrailEffectModelSO, or from a fresh default instance when none is set.
	/// </summary>
	void ApplyModificationForTrailRenderer(CharacterCustomizationModelInGame modelInGame, CharacterCustomizationModelSO requestor)
	{
		if(requestor.IsTrailRenderer)
		{
			TrailRenderer trailRenderer = modelInGame.GO.GetComponent<TrailRenderer>();
			if(trailRenderer == null)
			{
				trailRenderer = modelInGame.GO.GetComponentInChildren<TrailRenderer>();
			}
			if(trailRenderer != null)
			{
				CharacterCustomizationTrailEffectModelSO te = requestor.TrailEffectModelSO;
				if(te == null)
				{
					te = new CharacterCustomizationTrailEffectModelSO();
				}
				trailRenderer.textureMode = te.TextureMode;
				trailRenderer.time = te.Time;
				trailRenderer.minVertexDistance = te.MinVerterxDistance;
				trailRenderer.widthMultiplier = te.Width;
			}
		}
		else if(modelInGame.GO.name.Contains("trail"))
		{
			// An unflagged object whose name contains "trail" (case-sensitive) only gets its
			// texture mode set.
			TrailRenderer trailRenderer = modelInGame.GO.GetComponent<TrailRenderer>();
			if(trailRenderer == null)
			{
				trailRenderer = modelInGame.GO.GetComponentInChildren<TrailRenderer>();
			}
			if(trailRenderer != null)
			{
				trailRenderer.textureMode = LineTextureMode.DistributePerSegment;
			}
		}
	}

	/// <summary>
	/// Copies the values, so the equip calls made later in the session do not change the snapshot.
	/// </summary>
	void SaveEquippedItems()
	{
		lastEquippedItems.Clear();
		for (int i = 0; i < equippedItems.Count; i++)
        {
			lastEquippedItems.Add(equippedItems[i]);
        }
	}

	/// <summary>
	/// Copies the rules, for the same reason as SaveEquippedItems, so the diff in
	/// UpdateBlitsPreparation sees the pre-session state.
	/// </summary>
	void SaveEnabledBlitRules()
	{
		lastEnabledBlitRules.Clear();
		for (int i = 0; i < currentlyEnabledBlitRules.Count; i++)
		{
			lastEnabledBlitRules.Add(currentlyEnabledBlitRules[i]);
		}
	}

	/// <summary>
	/// Looks through the rules enabled at session start for blit instances that target GOName,
	/// compared by exact string. Those whose destination slot was modified are marked possibly
	/// clashing, because a new material loses what they drew; a null slot list matches any slot.
	/// </summary>
	void CheckBlitClashesWithModifiedMaterials(string GOName, List<int> modifiedMaterials)
	{
		for (int i = 0; i < lastEnabledBlitRules.Count; i++)
        {
            for (int j = 0; j < lastEnabledBlitRules[i].BlitInstances.Count; j++)
            {
				if(GOName.Equals(lastEnabledBlitRules[i].BlitInstances[j].GoName))
                {
					// CheckNeededAndExcludedGOs passes null, so every rule on a newly enabled
					// needed object is marked.
					if(modifiedMaterials == null || modifiedMaterials.Contains(lastEnabledBlitRules[i].BlitInstances[j].DestMaterialIdx))
                    {
						if(!possiblyClashingBlitRules.Contains(lastEnabledBlitRules[i]))
						{
							possiblyClashingBlitRules.Add(lastEnabledBlitRules[i]);
						}
                    }
                }
            }
        }
	}

	/// <summary>
	/// Turns the session's changes into a sorted draw queue. It diffs the rule snapshot against the
	/// current rules, adds clashing and text-changed rules, clears targets and queues every rule
	/// that shares a target with a removed or added rule, carries over undrawn rules, then sorts.
	/// For rules A (priority 0) and B (priority 2) on the same object, slot 1 and texture name:
	/// removing B clears that texture and queues A, so A is redrawn alone.
	/// </summary>
	void UpdateBlitsPreparation(List<int> changedWriteInstances = null, bool updateImmediately = false)
	{
		List<BlitRule> removedEnabledBlitRules = new List<BlitRule>();
		List<BlitRule> clashingBlitRules = new List<BlitRule>();
		// Rules the delayed loop has not drawn yet. They would be lost when the queue is cleared
		// below, so the ones still enabled are added back further down.
		List<BlitRule> pendingBlitRules = blitsToBeAdded.Skip(blitsToBeAddedIdx).ToList();

		blitsToBeAdded.Clear();

		// Rules enabled before the session but not now.
		for (int i = 0; i < lastEnabledBlitRules.Count; i++)
        {
			if(!currentlyEnabledBlitRules.Contains(lastEnabledBlitRules[i]))
            {
				removedEnabledBlitRules.Add(lastEnabledBlitRules[i]);
            }
        }

        // Rules enabled now but not before the session go straight into the queue.
        for (int i = 0; i < currentlyEnabledBlitRules.Count; i++)
        {
            if (!lastEnabledBlitRules.Contains(currentlyEnabledBlitRules[i]))
            {
                blitsToBeAdded.Add(currentlyEnabledBlitRules[i]);
            }
        }

		// Clash marks on rules that are no longer enabled are dropped. The marks are cleared for
		// the next session.
		for (int i = 0; i < possiblyClashingBlitRules.Count; i++)
        {
			if(currentlyEnabledBlitRules.Contains(possiblyClashingBlitRules[i]))
            {
				clashingBlitRules.Add(possiblyClashingBlitRules[i]);
            }
        }

		possiblyClashingBlitRules.Clear();

		// Check for items that have changed the text to be renderer in the texture
		if (changedWriteInstances != null)
		{
			for (int i = 0; i < changedWriteInstances.Count; i++)
			{
				int wi = changedWriteInstances[i];
				// Use blit rules with text that need to be updated because the text has changed
				for (int j = 0; j < currentlyEnabledBlitRules.Count; j++)
				{
					// A text rule is redrawn when its text index is among the changed ones, with
					// no duplicate in the queue.
					if(currentlyEnabledBlitRules[j].WriteText && currentlyEnabledBlitRules[j].WriteInstanceRef == wi && !blitsToBeAdded.Contains(currentlyEnabledBlitRules[j]))
					{
						blitsToBeAdded.Add(currentlyEnabledBlitRules[j]);
					}
				}
			}
		}

		// For some reason that may seem counterintuitive, we are not applying the removed blit rules, but
		// all of the blit rules that could've been affected by a removed blit rule.

		// Reverse apply removed blits (blits that's going away from affected texture)
		for (int i = 0; i < removedEnabledBlitRules.Count; i++)
		{
			// A removed rule is not drawn. Its targets are cleared and every remaining rule that
			// draws on the same object, slot and texture name is redrawn.
			BlitRule removedRule = removedEnabledBlitRules[i];
			if(!blitRuleToBlitInstancesGOs.ContainsKey(removedRule))
			{
				continue;
			}
			List<GameObject> removedRuleBlitInstanceGOList = blitRuleToBlitInstancesGOs[removedRule];

			if(removedRuleBlitInstanceGOList == null)
			{
				continue;
			}

			for (int j = 0; j < removedRuleBlitInstanceGOList.Count; j++)
			{
				if(removedRuleBlitInstanceGOList[j] != null)
				{
					// Clears the removed rule's target render texture before the other rules are
					// redrawn on it.
					UnblitInstance(removedRuleBlitInstanceGOList[j], removedRule.BlitInstances[j].DestMaterialIdx, removedRule.BlitInstances[j].DestMaterialTextureName);

					// Take other blit rules on the same blit instance to re blit
					// that will also affect the texture and should not be affected by the removal of this rule
					for (int k = 0; k < currentlyEnabledBlitRules.Count; k++)
					{
						for (int g = 0; g < currentlyEnabledBlitRules[k].BlitInstances.Count; g++)
						{
							if (currentlyEnabledBlitRules[k].BlitInstances[g].GoName.Equals(removedRule.BlitInstances[j].GoName)
								&& currentlyEnabledBlitRules[k].BlitInstances[g].DestMaterialIdx == removedRule.BlitInstances[j].DestMaterialIdx
								&& currentlyEnabledBlitRules[k].BlitInstances[g].DestMaterialTextureName.Equals(removedRule.BlitInstances[j].DestMaterialTextureName))
							{
								// Queue this rule for an update, nevertheless if it was previously there (we need a reblit over the texture)
								if(!clashingBlitRules.Contains(currentlyEnabledBlitRules[k]))
								{
									clashingBlitRules.Add(currentlyEnabledBlitRules[k]);
								}
								// One matching blit instance is enough to queue rule k.
								break;
							}
						}
					}
				}
			}
		}

		// Reverse remove to be added ones that are affected already by the same changes as the one i've just removed

		for(int i = 0; i < blitsToBeAdded.Count; i++)
		{
			// An added rule is itself in currentlyEnabledBlitRules, so it and every other enabled
			// rule on the same target are queued. The target is cleared each time a new rule for
			// it is queued, which lets the layers be redrawn from scratch.
			BlitRule targetRule = blitsToBeAdded[i];
			if(!blitRuleToBlitInstancesGOs.ContainsKey(targetRule))
			{
				continue;
			}
			List<GameObject> targetRuleBlitInstanceGOList = blitRuleToBlitInstancesGOs[targetRule];

			if(targetRuleBlitInstanceGOList == null)
			{
				continue;
			}

			for (int j = 0; j < targetRuleBlitInstanceGOList.Count; j++)
			{
				if(targetRuleBlitInstanceGOList[j] != null)
				{
					for (int k = 0; k < currentlyEnabledBlitRules.Count; k++)
					{
						for (int g = 0; g < currentlyEnabledBlitRules[k].BlitInstances.Count; g++)
						{
							if (currentlyEnabledBlitRules[k].BlitInstances[g].GoName.Equals(targetRule.BlitInstances[j].GoName)
								&& currentlyEnabledBlitRules[k].BlitInstances[g].DestMaterialIdx == targetRule.BlitInstances[j].DestMaterialIdx
								&& currentlyEnabledBlitRules[k].BlitInstances[g].DestMaterialTextureName.Equals(targetRule.BlitInstances[j].DestMaterialTextureName))
							{
								// The same target is going to be affected by a blit, we've already queued an update for that.
								if(!clashingBlitRules.Contains(currentlyEnabledBlitRules[k]))
								{
									// A rule already queued as clashing does not clear the target
									// again.
									clashingBlitRules.Add(currentlyEnabledBlitRules[k]);
									// Since we want to update this rule, we clean the target texture first
									UnblitInstance(targetRuleBlitInstanceGOList[j], targetRule.BlitInstances[j].DestMaterialIdx, targetRule.BlitInstances[j].DestMaterialTextureName);
								}
								break;
							}
						}
					}
				}
			}
		}

		// Merged without duplicates into the queue that already holds the added and text rules.
		for (int i = 0; i < clashingBlitRules.Count; i++)
		{
			if(!blitsToBeAdded.Contains(clashingBlitRules[i]))
			{
				blitsToBeAdded.Add(clashingBlitRules[i]);
			}
		}

		// Undrawn rules from the previous queue are kept only if they are still enabled.
		for (int i = 0; i < pendingBlitRules.Count; i++)
		{
			if(currentlyEnabledBlitRules.Contains(pendingBlitRules[i]) && !blitsToBeAdded.Contains(pendingBlitRules[i]))
			{
				blitsToBeAdded.Add(pendingBlitRules[i]);
			}
		}

		// Sorting by layer
		blitsToBeAdded.Sort(delegate (BlitRule x1, BlitRule x2)
		{
			// Lower BlitPriority is drawn first, so higher values land on top. List.Sort gives no
			// fixed order for equal priorities.
			return x1.BlitPriority.CompareTo(x2.BlitPriority);
		});

		// The queue restarts from its first rule with no wait.
		blitsToBeAddedIdx = 0;
		timeToWait = 0.0f;

		if(updateImmediately)
        {
			UpdateBlits(false);
        }
	}

	/// <summary>
	/// Index of the next queued rule to draw. UpdateBlits and UpdateBlitsPreparation both read and
	/// reset it.
	/// </summary>
	int blitsToBeAddedIdx = 0;
	float timeToWait = 0.0f;

	/// <summary>
	/// With delayed false, every remaining rule is drawn now. With delayed true, rules are drawn
	/// until the measured time passes 10 ms, then drawing pauses for that time plus 0.166 s.
	/// Runtime material sharing runs when the queue finishes.
	/// </summary>
	public void UpdateBlits(bool delayed)
	{
		if(blitsToBeAddedIdx >= blitsToBeAdded.Count)
        {
			if(!delayed)
			{
				CheckRuntimeMaterialSharingObjects();
				blitsToBeAddedIdx = 0;
				blitsToBeAdded.Clear();
				timeToWait = 0.0f;
			}
			return;
        }

		// The wait counts down by frame time on each call that still has rules pending.
		timeToWait -= Time.deltaTime;

		// In delayed mode the loop runs while the wait is at or below zero. The break below ends
		// it when the queue empties.
		while (!delayed || timeToWait <= 0.0f)
		{
			if(delayed)
			{
				sw.Start();
			}

			int k = blitsToBeAddedIdx;

            BlitRule targetRule = blitsToBeAdded[k];
            if (blitRuleToBlitInstancesGOs.ContainsKey(targetRule))
            {
                List<GameObject> targetRuleBlitInstanceGOList = blitRuleToBlitInstancesGOs[targetRule];

                if (targetRuleBlitInstanceGOList != null)
                {
                    for (int j = 0; j < targetRuleBlitInstanceGOList.Count; j++)
                    {
                        if (targetRuleBlitInstanceGOList[j] != null)
                        {
                            Rect? blitRect = null;
                            Rect? sourceRect = null;
                            // Without CustomRects both rects stay null and go to
                            // TextureBlitter.Blit as null. With it, an instance-specific
                            // destination rect overrides the rule's DestRect.
                            if (targetRule.CustomRects)
                            {
                                sourceRect = targetRule.SourceRect;

                                if (targetRule.BlitInstances[j].UseSpecificDestRect)
                                {
                                    blitRect = targetRule.BlitInstances[j].InstanceSpecificBlitRect;
                                }
                                else
                                {
                                    blitRect = targetRule.DestRect;
                                }
                            }


                            // A priority below 1 sets discardPrevious, so that rule replaces the
                            // target's contents instead of drawing over them. The text index is
                            // null for rules without WriteText.
                            BlitInstance(new BlitInstanceData(targetRuleBlitInstanceGOList[j], 
                                                                targetRule.BlitInstances[j].DestMaterialIdx, 
                                                                targetRule.BlitInstances[j].DestMaterialTextureName, 
                                                                targetRule.RenderTextureMinSquare,
                                                                targetRule.RenderTextureGeneratorGroupId,
                                                                blitRect, 
                                                                sourceRect, 
                                                                targetRule.BlitMaterial, 
                                                                targetRule.BlitTexture, 
                                                                targetRule.Tint,
                                                                targetRule.Specular,
                                                                targetRule.CustomParameters, 
                                                                targetRule.BlitPriority < 1,
                                                                targetRule.WriteText ? targetRule.WriteInstanceRef : (int?)null, 
                                                                targetRule.TextPosition, 
                                                                targetRule.TextDefinition,
                                                                ref targetRule));
					}
                    }
                }
            }

			// The stopwatch keeps adding across rules and frames until it passes 10 ms. Rules
			// taking 4, 4 and 5 ms reach 13 ms after the third, which sets the wait to 0.013 +
			// 0.166 = 0.179 s and resets the stopwatch.
			if (delayed)
			{
				sw.Stop();
				if (sw.ElapsedMilliseconds > 10)
				{
					// Milliseconds are converted to seconds and a fixed 0.166 s pause is added.
					timeToWait = (sw.ElapsedMilliseconds / 1000.0f) + 0.166f;
					sw.Reset();
				}
			}
			blitsToBeAddedIdx++;
			// When the last rule is drawn, the materials are copied to the sharing objects so they
			// include the new render textures, then the queue is reset.
			if(blitsToBeAddedIdx >= blitsToBeAdded.Count)
			{
				CheckRuntimeMaterialSharingObjects();
				blitsToBeAddedIdx = 0;
				blitsToBeAdded.Clear();
				timeToWait = 0.0f;
				break;
			}
		}
	}
	/// <summary>
	/// Holds the parameters for drawing one blit instance, built by UpdateBlits from a rule and one
	/// of its target objects.
	/// </summary>
	private class BlitInstanceData {
		public GameObject go;
		public int destMaterialIdx;
		public string destMaterialTextureName;
		public int renderTextureMinSquare;
		public int renderTextureGeneratorGroupId;
		public Rect? destRect;
		public Rect? srcRect;
		public Material blitMaterial;
		public Texture2D blitTexture;
		public Color tint;
		public Color specular;
		public List<BlitCustomParameter> customParameters;
		public bool discardPrevious;
		public int? refWriteInstance;
		public TextToTexture.TextRenderPosition textPosition;
		public TextToTexture.TextRenderDefinition textDefinition;
		private BlitRule blitRule;
		public BlitInstanceData(GameObject go, int destMaterialIdx, string destMaterialTextureName, int renderTextureMinSquare, int renderTextureGeneratorGroupId, Rect? destRect, Rect? srcRect, Material blitMaterial, Texture2D blitTexture, Color tint, Color specular, List<BlitCustomParameter> customParameters, bool discardPrevious, int? refWriteInstance, 
		                        TextToTexture.TextRenderPosition textPosition, TextToTexture.TextRenderDefinition textDefinition, ref BlitRule blitRule)
		{
			this.go = go;
			this.destMaterialIdx = destMaterialIdx;
			this.destMaterialTextureName = destMaterialTextureName;
			this.renderTextureMinSquare = renderTextureMinSquare;
			this.renderTextureGeneratorGroupId = renderTextureGeneratorGroupId;
			this.destRect = destRect;
			this.srcRect = srcRect;
			this.blitMaterial = blitMaterial;
			this.blitTexture = blitTexture;
			this.tint = tint;
			this.specular = specular;
			this.customParameters = customParameters;
			this.discardPrevious = discardPrevious;
			this.refWriteInstance = refWriteInstance;
			this.textPosition = textPosition;
			this.textDefinition = textDefinition;
			this.blitRule = blitRule;
		}

		public void RestoreBlitTexture()
		{
			if(blitRule != null && blitRule.BlitTexture != null)
			{
				blitTexture = blitRule.BlitTexture;
			}
		}
	}

	/// <summary>
	/// Draws one rule onto one object's material slot. The Renderer must be on the object itself.
	/// If the slot's texture is not a RenderTexture, one is generated, installed and recorded in
	/// instantiatedRenderTextures. The blit texture is drawn through the blit material, then any
	/// text is rendered into the same render texture.
	/// </summary>
	void BlitInstance(BlitInstanceData data)
	{
		if(data.go == null)
        {
			return;
        }

		Renderer goRenderer = data.go.GetComponent<Renderer>();

		if(goRenderer == null)
        {
			return;
        }

		if(goRenderer.materials == null || goRenderer.materials.Length <= data.destMaterialIdx)
		{
			return;
		}

		RenderTexture goRenderTexture = null;
		// An existing RenderTexture is reused, so later rules draw on top of earlier ones. Any
		// other texture in the slot is replaced.
		Texture goTempTexture = goRenderer.materials[data.destMaterialIdx].GetTexture(data.destMaterialTextureName);
		if (goTempTexture != null)
		{
			goRenderTexture = goTempTexture as RenderTexture;
		}

		bool renderTextureCreated = false;
		if (goRenderTexture == null)
		{
			// Size comes from the blit texture unless the minimum square is larger than both
			// sides. A 512x256 texture with a minimum of 1024 gives 1024; 2048x1024 or 512x2048
			// with 1024 keeps the texture width. Only the width is passed to the generator.
			int rtw = data.blitTexture != null ? data.blitTexture.width : data.renderTextureMinSquare;
			int rth = data.blitTexture != null ? data.blitTexture.height : data.renderTextureMinSquare;

			if(data.renderTextureMinSquare > rtw && data.renderTextureMinSquare > rth)
			{
				rtw = rth = data.renderTextureMinSquare;
			}

			// The group id is clamped into the list, so -3 maps to 0 and 7 with three groups maps
			// to 2. The list must hold at least one entry.
			int rtGroupIndex = System.Math.Min(System.Math.Max(data.renderTextureGeneratorGroupId, 0), RenderTextureGeneratorGroups.Count - 1);
            goRenderTexture = Manager<RenderTextureGenerator>.Get().GenerateRenderTexture(rtw, RenderTextureGeneratorGroups[rtGroupIndex]);
			renderTextureCreated = true;

			if (data.blitTexture != null)
			{
				goRenderTexture.wrapMode = data.blitTexture.wrapMode;
			}
			// Mip maps
			goRenderTexture.useMipMap = true;
			// Mipmaps are generated after drawing.
			goRenderTexture.autoGenerateMips = true;
			goRenderTexture.anisoLevel = 2;

			goRenderer.materials[data.destMaterialIdx].SetTexture(data.destMaterialTextureName, goRenderTexture);
			
			if(!instantiatedRenderTextures.ContainsKey(goRenderer))
			{
				instantiatedRenderTextures.Add(goRenderer, new Dictionary<int, List<string>>());
			}
			if(!instantiatedRenderTextures[goRenderer].ContainsKey(data.destMaterialIdx))
			{
				instantiatedRenderTextures[goRenderer].Add(data.destMaterialIdx, new List<string>());
			}
			instantiatedRenderTextures[goRenderer][data.destMaterialIdx].Add(data.destMaterialTextureName);

			// A new texture starts discarded, and discardPrevious is forced so the first blit
			// replaces it rather than blending with undefined contents.
			goRenderTexture.DiscardContents();
			data.discardPrevious = true;
		}

		if (data.blitTexture != null)
		{
			if (data.blitMaterial != null)
			{
				// The blit material is shared between rules, so colors and custom parameters are
				// set again before each blit.
				data.blitMaterial.SetColor("_Color", data.tint);
				data.blitMaterial.SetColor("_SpecularColor", data.specular);
				if (data.customParameters != null)
                {
					for(int i = 0; i < data.customParameters.Count; i++)
                    {
						if (data.customParameters[i].Type == BlitCustomParameter.ParameterType.Color)
						{
							data.blitMaterial.SetColor(data.customParameters[i].Name, data.customParameters[i].MyColor);
						}
						else if (data.customParameters[i].Type == BlitCustomParameter.ParameterType.Float)
						{
							data.blitMaterial.SetFloat(data.customParameters[i].Name, data.customParameters[i].MyFloat);
						}
						else if (data.customParameters[i].Type == BlitCustomParameter.ParameterType.Int)
						{
							data.blitMaterial.SetInt(data.customParameters[i].Name, data.customParameters[i].MyInt);
						}
						else if(data.customParameters[i].Type == BlitCustomParameter.ParameterType.Texture)
						{
							data.blitMaterial.SetTexture(data.customParameters[i].Name, data.customParameters[i].MyTexture);
						}
					}
                }
			}

			// Draws only when the rule has a blit texture. A text-only rule skips straight to the
			// text below.
			TextureBlitter.Blit(goRenderTexture, data.blitTexture, data.destRect, data.srcRect, data.blitMaterial, data.discardPrevious);
		}

		// Text is drawn only when a renderer utility is assigned and the index is valid. With
		// three strings, index 3 draws nothing.
		if(TextToTextureUtility != null && data.refWriteInstance != null && data.refWriteInstance >=0 && writeInstances != null && writeInstances.Count > data.refWriteInstance)
		{
			TextToTexture.Request ttRequest = new TextToTexture.Request();
			ttRequest.renderTexture = goRenderTexture;

			// The string is upper-cased with the current culture before rendering.
			ttRequest.text = writeInstances[(int)data.refWriteInstance].ToUpper();

			ttRequest.textPosition = data.textPosition;
			ttRequest.textDefinition = data.textDefinition;

			TextToTextureUtility.RenderText(ttRequest);
		}


		// Notify potential material sharers that the main material has been modified
		if(renderTextureCreated)
        {
			// Sharers are notified only when a new render texture was installed, since only then
			// did the material's texture change.
			MaterialSharer matShare = goRenderer.GetComponent<MaterialSharer>();
			if (matShare != null)
			{
				matShare.OnMaterialChanged();
			}
		}
	}

	/// <summary>
	/// Acts only on a RenderTexture in the given slot and texture name. DiscardContents hints that
	/// its contents need not be kept, so the rules redrawn afterwards start from empty.
	/// </summary>
	void UnblitInstance(GameObject go, int destMaterialIdx, string destMaterialTextureName)
	{
		if(go == null)
		{
			return;
		}
		Renderer goRenderer = go.GetComponent<Renderer>();

		if (goRenderer == null)
		{
			return;
		}

		if(goRenderer.materials == null || goRenderer.materials.Length <= destMaterialIdx)
        {
			return;
        }

		Texture goTempTexture = goRenderer.materials[destMaterialIdx].GetTexture(destMaterialTextureName);
		if (goTempTexture == null)
		{
			return;
		}

		RenderTexture goRenderTexture = goTempTexture as RenderTexture;
		if (goRenderTexture == null)
		{
			return;
		}

		// The texture stays installed in the material and can be drawn into again by the rules
		// that are redrawn.
		goRenderTexture.DiscardContents();
	}

	/// <summary>
	/// Must run before any equip or unequip in a session, because FinalizeSession diffs items and
	/// blit rules against these snapshots.
	/// </summary>
	void InitializeSession()
	{
		SaveEquippedItems();
		SaveEnabledBlitRules();
	}

	/// <summary>
	/// Settles the objects first, because alternative conditions read the active state that needed
	/// and excluded objects leave behind. Fallbacks can equip more items, so needed and excluded
	/// objects are checked again, but alternatives are not. Blits are then queued, or drawn at once
	/// when updateBlitsImmediately is set.
	/// </summary>
	void FinalizeSession(bool equipFallbacksIfNeeded = true, bool updateBlits = true, bool updateBlitsImmediately = false, bool changedWriteInstancesBefore = false)
	{
		// Needed and excluded objects go first, since CheckAlternativeGOToUse tests activeSelf on
		// condition objects they may toggle.
		CheckNeededAndExcludedGOs();
		CheckAlternativeGOToUse();

		// Fallbacks are equipped with isInternalLoop set, so they add no nested finalize.
		if(equipFallbacksIfNeeded)
		{
			if (CheckTypesFallbacks())
			{
				CheckNeededAndExcludedGOs();
			}
		}

		if(updateBlits)
		{

			if (changedWriteInstancesBefore)
			{
				// Every text index counts as changed, so each enabled text rule is redrawn.
				List<int> indices = new List<int>();
				for (int i = 0; i < writeInstances.Count; i++)
				{
					indices.Add(i);
				}

				UpdateBlitsPreparation(indices, updateBlitsImmediately);
			}
			else
			{
				UpdateBlitsPreparation(null, updateBlitsImmediately);
			}
		}

		// Shared across all handlers, so any handler's session can trigger the unload.
		if(MATERIAL_INST > MATERIAL_INST_MAX)
        {
			MATERIAL_INST = 0;
			Manager<ResourcesUnloaderManager>.Get().RequestUnloadUnusedAssets();
        }
	}

	/// <summary>
	/// Works in three passes. The first switches back on objects hidden by items removed this
	/// session when they are the main object of a still-equipped item. The second rebuilds the
	/// exclusions and hides each item's chosen excluded objects. The third shows each item's chosen
	/// needed objects and hides its other alternatives.
	/// </summary>
	void CheckNeededAndExcludedGOs()
	{
		// Re-Enable GOs that were disabled as well
		for (int k = 0; k < lastEquippedItems.Count; k++)
		{
			// Only items removed since the session snapshot that had hidden objects are
			// considered.
			if(!equippedItems.Contains(lastEquippedItems[k]) && equippedItemsExcludedObjects.ContainsKey(lastEquippedItems[k]))
			{
				for (int l = 0; l < equippedItemsExcludedObjects[lastEquippedItems[k]].Count; l++)
				{
					for (int i = 0; i < equippedItems.Count; i++)
					{
						CustomizationItemData newItem = myManager.GetCustomizationItem(equippedItems[i]);

						if (newItem != null && newItem.Model != null && modelDataToInGameReferences.ContainsKey(newItem.Model))
						{
							CharacterCustomizationModelInGame modelInGame = modelDataToInGameReferences[newItem.Model];

							if (modelInGame.GO != null && modelInGame.GO == equippedItemsExcludedObjects[lastEquippedItems[k]][l])
							{
								modelInGame.GO.SetActive(true);
							}
						}
					}
				}
			}
		}
		//GameObjects that need to be disabled by this item
		equippedItemsExcludedObjects.Clear();
		// Every equipped id gets an entry, even an empty one, so the next session can look it up.
		for (int i = 0; i < equippedItems.Count; i++)
        {
            CustomizationItemData newItem = myManager.GetCustomizationItem(equippedItems[i]);
			equippedItemsExcludedObjects.Add(equippedItems[i], new List<GameObject>());

			// Disable this item's excluded objects
			if (newItem != null && newItem.Model != null && newItem.Model.ExcludedObjects != null && newItem.Model.ExcludedObjects.Count > 0)
            {
                CharacterCustomizationModelInGame modelInGame = modelDataToInGameReferences[newItem.Model];
					// The first entry is the default. A later entry replaces it only with a
					// strictly higher count of its listed items and types that are equipped, so
					// ties keep the earlier one. Counts of 0, 2 and 2 choose entry 1. An entry
					// with null EquippedItems is never chosen unless it is first.
					CharacterCustomizationModelSO.GOAlternatives currentBestMatchingExcludedObject = null;
					int currentBestMatchingExcludedObjectEquippedCount = 0;
					int currentBestMatchingExcludedObjectIdx = -1;

				for (int k = 0; k < newItem.Model.ExcludedObjects.Count; k++)
				{
					if(currentBestMatchingExcludedObject == null)
					{
						currentBestMatchingExcludedObject = newItem.Model.ExcludedObjects[k];
						currentBestMatchingExcludedObjectIdx = k;
					}
					else
					{
						if(newItem.Model.ExcludedObjects[k].EquippedItems != null)
						{
							int thisEquippedCount = 0;
							for (int j = 0; j < newItem.Model.ExcludedObjects[k].EquippedItems.Count; j++)
							{
								if(IsEquipped(newItem.Model.ExcludedObjects[k].EquippedItems[j]))
								{
									thisEquippedCount++;
								}
							}
							for (int j = 0; j < newItem.Model.ExcludedObjects[k].EquippedTypes.Count; j++)
							{
								if(IsTypeEquipped(newItem.Model.ExcludedObjects[k].EquippedTypes[j]))
								{
									thisEquippedCount++;
								}
							}
							if(thisEquippedCount > currentBestMatchingExcludedObjectEquippedCount)
							{
								currentBestMatchingExcludedObject = newItem.Model.ExcludedObjects[k];
								currentBestMatchingExcludedObjectEquippedCount = thisEquippedCount;
								currentBestMatchingExcludedObjectIdx = k;
							}
						}
					}
				}

					// ExcludedGOs is aligned with ExcludedObjects, so the chosen index selects its
					// resolved objects.
					if(modelInGame.ExcludedGOs[currentBestMatchingExcludedObjectIdx] != null)
				{
						for (int k = 0; k < modelInGame.ExcludedGOs[currentBestMatchingExcludedObjectIdx].Count; k++)
						{
							if(modelInGame.ExcludedGOs[currentBestMatchingExcludedObjectIdx][k] != null)
							{
								equippedItemsExcludedObjects[equippedItems[i]].Add(modelInGame.ExcludedGOs[currentBestMatchingExcludedObjectIdx][k]);
								modelInGame.ExcludedGOs[currentBestMatchingExcludedObjectIdx][k].SetActive(false);
							}
						}
					}
				}
		}


		// Enable held items that are needed for this item
		List<GameObject> enabledNeededGos = new List<GameObject>();
		// enabledNeededGos collects objects already switched on for earlier items, so a later
		// item's unchosen lists do not switch them off. The order of equippedItems decides which
		// item wins.
		for (int i = 0; i < equippedItems.Count; i++)
		{
			CustomizationItemData newItem = myManager.GetCustomizationItem(equippedItems[i]);

			// What does this item need to work correctly?
			if (newItem != null && newItem.Model != null && newItem.Model.NeededObjects != null && newItem.Model.NeededObjects.Count > 0)
			{
				CharacterCustomizationModelInGame modelInGame = modelDataToInGameReferences[newItem.Model];
				CharacterCustomizationModelSO.GOAlternatives currentBestMatchingNeededObject = null;
				int currentBestMatchingNeededObjectEquippedCount = 0;
				int currentBestMatchingNeededObjectIdx = -1;

				for (int j = 0; j < newItem.Model.NeededObjects.Count; j++)
				{
					if (currentBestMatchingNeededObject == null)
					{
						currentBestMatchingNeededObject = newItem.Model.NeededObjects[j];
						currentBestMatchingNeededObjectIdx = j;
					}
					else
					{
						if (newItem.Model.NeededObjects[j].EquippedItems != null)
						{
							int thisEquippedCount = 0;
							for (int k = 0; k < newItem.Model.NeededObjects[j].EquippedItems.Count; k++)
							{
								if (IsEquipped(newItem.Model.NeededObjects[j].EquippedItems[k]))
								{
									thisEquippedCount++;
								}
							}
							for (int k = 0; k < newItem.Model.NeededObjects[j].EquippedTypes.Count; k++)
							{
								if (IsTypeEquipped(newItem.Model.NeededObjects[j].EquippedTypes[k]))
								{
									thisEquippedCount++;
								}
							}
							if (thisEquippedCount > currentBestMatchingNeededObjectEquippedCount)
							{
								currentBestMatchingNeededObject = newItem.Model.NeededObjects[j];
								currentBestMatchingNeededObjectEquippedCount = thisEquippedCount;
								currentBestMatchingNeededObjectIdx = j;
							}
						}
					}
				}

				// Disable all the other needed items list (off)
				for (int j = 0; j < newItem.Model.NeededObjects.Count; j++)
				{
					// Hides the objects of every needed list except the chosen one, skipping
					// objects another item has already switched on.
					if (newItem.Model.NeededObjects[j] != currentBestMatchingNeededObject && modelInGame.NeededGOs[j] != null)
					{
						for(int k = 0; k < modelInGame.NeededGOs[j].Count; k++)
						{
							if (modelInGame.NeededGOs[j][k] != null && !enabledNeededGos.Contains(modelInGame.NeededGOs[j][k]))
							{
								modelInGame.NeededGOs[j][k].SetActive(false);
							}
						}
					}
				}
				// Re-enable the current best matching needed items list (on)
				if (modelInGame.NeededGOs[currentBestMatchingNeededObjectIdx] != null)
				{
					// Chosen with the same rule as for excluded objects: the first entry unless a
					// later one has strictly more equipped matches.
					for (int k = 0; k < modelInGame.NeededGOs[currentBestMatchingNeededObjectIdx].Count; k++)
					{
						if (modelInGame.NeededGOs[currentBestMatchingNeededObjectIdx][k] != null)
						{
							modelInGame.NeededGOs[currentBestMatchingNeededObjectIdx][k].SetActive(true);
							// Showing the object again marks every rule from the session snapshot
							// that draws on it for redrawing, whatever the slot.
							CheckBlitClashesWithModifiedMaterials(modelInGame.NeededGOs[currentBestMatchingNeededObjectIdx][k].name, null);
							if (!enabledNeededGos.Contains(modelInGame.NeededGOs[currentBestMatchingNeededObjectIdx][k]))
							{
								enabledNeededGos.Add(modelInGame.NeededGOs[currentBestMatchingNeededObjectIdx][k]);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// For each equipped item with alternatives, shows an alternative object when its conditions
	/// hold and applies the item's appearances to it, otherwise hides it. Alternatives with a null
	/// GO or null Conditions are left alone.
	/// </summary>
	void CheckAlternativeGOToUse()
	{
		for (int i = 0; i < equippedItems.Count; i++)
		{
			CustomizationItemData newItem = myManager.GetCustomizationItem(equippedItems[i]);
			if (newItem != null && newItem.Model != null && newItem.Model.AlternativeGOs != null && newItem.Model.AlternativeGOs.Count > 0)
			{
				CharacterCustomizationModelInGame modelInGame = modelDataToInGameReferences[newItem.Model];

				List<GameObject> currentlyEnabled = new List<GameObject>();

				// currentlyEnabled stops a later alternative that shares a GO with an earlier one
				// from hiding the GO the earlier one just showed.
				for (int j = 0; j < modelInGame.AlternativeGO.Count; j++)
				{
					if (modelInGame.AlternativeGO[j].GO != null && modelInGame.AlternativeGO[j].Conditions != null)
					{
						if (AlternativeObjectConditionVerified(modelInGame.AlternativeGO[j].ConditionsAreInOR, modelInGame.AlternativeGO[j].Conditions))
						{
							modelInGame.AlternativeGO[j].GO.SetActive(true);
                            if (newItem.Model.AppearancesList != null && newItem.Model.AppearancesList.Count > 0)
                            {
                                Renderer renderer = modelInGame.AlternativeGO[j].GO.GetComponent<Renderer>();
                                if (renderer == null)
                                {
                                    renderer = modelInGame.AlternativeGO[j].GO.GetComponentInChildren<Renderer>();
                                }

								List<int> modifiedMaterials = ApplyAppearances(renderer, newItem.Model.AppearancesList, newItem.Model);
								CheckBlitClashesWithModifiedMaterials(modelInGame.AlternativeGO[j].GO.name, modifiedMaterials);
                            }

							// Recorded so that later alternatives pointing at the same GO leave it
							// on.
							if(!currentlyEnabled.Contains(modelInGame.AlternativeGO[j].GO))
							{
								currentlyEnabled.Add(modelInGame.AlternativeGO[j].GO);
							}
						}
						else if(!currentlyEnabled.Contains(modelInGame.AlternativeGO[j].GO))
                        {
							modelInGame.AlternativeGO[j].GO.SetActive(false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses activeSelf, so a condition object counts as active even under an inactive parent. With
	/// no conditions, OR returns false and AND returns true.
	/// </summary>
	bool AlternativeObjectConditionVerified(bool or, List<GameObject> conditions)
	{
		if (or)
		{
			for (int j = 0; j < conditions.Count; j++)
			{
				if (conditions[j].activeSelf)
				{
					return true;
				}
			}
			return false;
		}
		else
		{
			for (int j = 0; j < conditions.Count; j++)
			{
				if (!conditions[j].activeSelf)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// For each type with a fallback, when none of its items is equipped and no equipped item's
	/// type excludes it, equips the temporary fallback if one exists, otherwise UnequipFallback.
	/// Returns true when any fallback was attempted, even if the equip failed.
	/// </summary>
	bool CheckTypesFallbacks()
	{
		bool equippedFallbacks = false;

		List<int> allTypes = myManager.GetCustomizationItemTypeIds();
		for (int i = 0; i < allTypes.Count; i++)
		{
			CustomizationItemType type = myManager.GetCustomizationItemType(allTypes[i]);
			if(type.ItemsWithThisType != null && (type.UnequipFallback != null || tempFallbacks.ContainsKey(type)))
			{
				bool isAnyEquipped = false;
				bool isExcluded = false;
				for(int j = 0; j < type.ItemsWithThisType.Count; j++)
				{
					if(equippedItems.Contains(type.ItemsWithThisType[j].ID))
					{
						isAnyEquipped = true;
						break;
					}
				}
				if(!isAnyEquipped)
				{
					// Exclusion is judged from the items equipped at this point, which includes
					// fallbacks equipped earlier in this loop.
					for (int j = 0; j < equippedItems.Count; j++)
					{
						CustomizationItemData targetEquippedItem = myManager.GetCustomizationItem(equippedItems[j]);
						if(targetEquippedItem.Type.ExcludedTypes != null && targetEquippedItem.Type.ExcludedTypes.Contains(type))
						{
							isExcluded = true;
							break;
						}
					}
					if(!isExcluded)
					{
						if(tempFallbacks.ContainsKey(type))
						{
							EquipInternal(tempFallbacks[type], null, true);
						}
						else
						{
							EquipInternal(type.UnequipFallback, null, true);
						}
						// Set on the attempt, not on success, so FinalizeSession re-checks needed
						// and excluded objects either way.
						equippedFallbacks = true;
					}
				}
			}
		}
		return equippedFallbacks;
	}
 
	/// <summary>
	/// Gives each active sharing object its own copies of the equipped model's current materials,
	/// slot by slot, up to the shorter of the two arrays. Copies made with new Material keep the
	/// texture references, so a sharer shows the same render textures.
	/// </summary>
	void CheckRuntimeMaterialSharingObjects()
	{
		for(int i = 0; i < equippedItems.Count; i++)
		{
            CustomizationItemData newItem = myManager.GetCustomizationItem(equippedItems[i]);
            // OtherModel is tested through UnityEngine.Object's bool conversion, and items with
            // one have no tracked objects to share.
            if (newItem.OtherModel)
            {
                continue;
            }
            CharacterCustomizationModelInGame modelInGame = modelDataToInGameReferences[newItem.Model];

            if (modelInGame.GO != null && modelInGame.RuntimeMaterialSharingGOs != null && modelInGame.RuntimeMaterialSharingGOs.Count > 0)
            {
				Renderer renderer = modelInGame.GO.GetComponent<Renderer>();
				if(renderer == null)
                {
					continue;
                }

				Material[] mats = renderer.materials;

                for(int j = 0; j < modelInGame.RuntimeMaterialSharingGOs.Count; j++)
                {
					if(modelInGame.RuntimeMaterialSharingGOs[j] != null && modelInGame.RuntimeMaterialSharingGOs[j].activeSelf)
                    {
						Renderer renderer2 = modelInGame.RuntimeMaterialSharingGOs[j].GetComponent<Renderer>();
						if(renderer2 == null)
                        {
							continue;
                        }

						Material[] mats2 = renderer2.materials;

						for(int k = 0; k < mats.Length; k++)
                        {
							if(mats2.Length <= k)
                            {
								break;
                            }
							if(mats[k] != null)
							{
								if(mats2[k] != null)
								{
									UnityEngine.Object.Destroy(mats2[k]);
								}
								// The sharer's previous material is destroyed before a new copy
								// takes the slot.
								mats2[k] = new Material(mats[k]);
							}
                        }
						renderer2.materials = mats2;
					}
                }
			}
		}
	}

	
}
