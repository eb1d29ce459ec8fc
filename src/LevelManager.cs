using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is used to keep track of all items that exist during the level play.
/// </summary>
public class LevelManager : MonoBehaviour
{
    // list of possible start transform locations for the ship
    List<Transform> pStartTransforms = null;
	// temporary list of possible transform locations where the Octopi can reside
	List<Transform> pOctAndTargetTransforms = null;
	// list of the script in the 3 goodie stations
	List<OctopusScript> pOctopusScripts = null;
    // list of the script in the different target practice stations
    List<TargetPracticeSetScript> pTargetSetsScripts = null;

	// Island Name to HoleScripts on that island connection
	Dictionary<string, List<HoleScript>> pIslandDic = null;
    // Island Name to corresponding Island GO
    Dictionary<string, GameObject> pNameToIslandGO = null;

    void Awake()
    {
        pStartTransforms = new List<Transform>();
        pOctAndTargetTransforms = new List<Transform>();

        pIslandDic = new Dictionary<string, List<HoleScript>>();
        pNameToIslandGO = new Dictionary<string, GameObject>();

        foreach (Transform child in this.transform) { // iterate over all child transforms of this transform
            // The checks are tried in this order, so a name containing "Ground" is always treated
            // as an island even if it also contains a later keyword.
            if (child.name.Contains("Ground")) {
                if (child.collider != null) {
                    // The island's own collider is removed before CreateIslandTrigger, which gives
                    // the island a MeshCollider.
                    DestroyImmediate(child.collider);
                }
                this.CreateIslandTrigger(child);

                // allIslands stores the name without "Ground", while pIslandDic and
                // pNameToIslandGO are keyed by the full child name. Callers must use the matching
                // form.
                GameData.allIslands.Add(child.name.Replace("Ground", string.Empty));

                pIslandDic[child.name] = new List<HoleScript>();
                pNameToIslandGO[child.name] = child.gameObject;

                foreach (Transform grandChild in child) {
                    if (grandChild.name.Contains("Hole")) {
                        GameObject hole = Loader.LoadGameObject("World", "TreasureHole_Prefab");
                        hole.transform.parent = grandChild;
                        hole.transform.localPosition = Vector3.zero;
                        hole.transform.localRotation = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
                        hole.animation.Stop(); // no idea why normally the animation runs so if we set it to stop here, it doesn't
                        hole.SetLayerRecursively(GameData.mouseLayer);

                        HoleScript holeScript = hole.AddComponent<HoleScript>();
                        holeScript.island = child.gameObject;

                        pIslandDic[child.name].Add(holeScript);
                    }
                }
            }
            else if (child.name.Contains("ScrollingClouds")) {
                // Add the texture script
                TextureScrollScript script = child.gameObject.AddComponent<TextureScrollScript>();
                script.ScrollVector.x = 0;
                script.ScrollVector.y = 0.01f;
            }
            else if (child.name.Contains("Sea")) {
                // reset layer to prevent weird interaction between new sea collider and the old player controller hull
                child.gameObject.layer = GameData.levelLayer;
            }
            else if (child.name.Contains("StartPosition")) {
                pStartTransforms.Add(child);
            }
            else if (child.name.Contains("Octopus")) {
                pOctAndTargetTransforms.Add(child);
            }
            else if (child.name.Contains("Wildlife")) {
                if (Data.Shared["Wildlife"].d.ContainsKey(child.name)) {
                    child.gameObject.AddComponent<AnimalPathScript>();
                }
            }
        }

        // Create and position Octopus Prefabs
        pOctopusScripts = new List<OctopusScript>();

        // add three new octopuses
        for (int i = 0; i < 3; i++) {
            GameObject aGoodieGO = Loader.LoadGameObject("Shared", "Characters/Octopus_Prefab");

            // Set octopus paint depending on its index
            aGoodieGO.transform.Find("Octopus").renderer.sharedMaterial = Loader.LoadMaterial("Shared", "Characters/Octopus/Octopus" + (i + 1) + "_Material");

            // Each spot is removed once used, so octopuses and target sets never share a spot. The
            // level needs at least three "Octopus" children.
            int index = UnityEngine.Random.Range(0, pOctAndTargetTransforms.Count);
            aGoodieGO.transform.position = pOctAndTargetTransforms[index].position;
            pOctAndTargetTransforms.RemoveAt(index);

            pOctopusScripts.Add(aGoodieGO.AddComponent<OctopusScript>());
        }

        // create and position the target practice sets
        int numTargetSets = Data.Shared["TargetPractice"].d["NumberOfSets"].i;
        // Target sets are limited to the spots left after the three octopuses.
        if (numTargetSets > pOctAndTargetTransforms.Count) {
            Debug.LogWarning ("Wanted " + numTargetSets + " practice target sets, but there are only " + pOctAndTargetTransforms.Count + " spots available.");
            numTargetSets = pOctAndTargetTransforms.Count;
        }
        pTargetSetsScripts = new List<TargetPracticeSetScript>();
        int numberOfTargetsInSet = 1;
        for (int i = 0; i < numTargetSets; i++) {
            // The first three sets have 3, 2 and 1 barrels. Later sets get 1 to 3, since the int
            // Range excludes its upper bound of 4.
            switch (i) {
                case 0:
                case 1:
                case 2:
                    numberOfTargetsInSet = 3-i;
                break;
                default:
                    numberOfTargetsInSet = UnityEngine.Random.Range(1, 4);
                break;
            }
            
            // create set
            GameObject targetSetGO = Loader.LoadGameObject("Shared", "Misc/TargetBarrelSet"+numberOfTargetsInSet);

            // set set in world
            int index = UnityEngine.Random.Range(0, pOctAndTargetTransforms.Count);
            targetSetGO.transform.parent = pOctAndTargetTransforms[index];
            targetSetGO.transform.localPosition = Vector3.zero;
            targetSetGO.transform.localRotation = Quaternion.identity;
            pOctAndTargetTransforms.RemoveAt(index);

            pTargetSetsScripts.Add(targetSetGO.AddComponent<TargetPracticeSetScript>());
        }

        // This runs during LevelManager's Awake, before LevelScript has created the player.
        // ResetIslands therefore has to allow for the player script being missing.
        ResetIslands();
    }

    /// <summary>
    /// Builds or refreshes the island's range trigger. An existing "&lt;island&gt;RangeTrigger"
    /// child is reused and its old BoxCollider removed, so repeated calls leave one trigger
    /// collider per island.
    /// </summary>
    public void CreateIslandTrigger(Transform anIsland) {
        // look for an existing child
        Transform islandRangeTriggerTransform = anIsland.Find(anIsland.name+"RangeTrigger");
        GameObject islandTriggerGO = null;
        if (islandRangeTriggerTransform == null) {
            // none existing, create a new
            islandTriggerGO = new GameObject(anIsland.name+"RangeTrigger");
            islandTriggerGO.transform.parent = anIsland;
            islandTriggerGO.transform.localPosition = Vector3.zero;
            islandTriggerGO.transform.localRotation = Quaternion.identity;
        }
        else {
            // reuse the existing one
            islandTriggerGO = islandRangeTriggerTransform.gameObject;
            DestroyImmediate(islandTriggerGO.GetComponent<BoxCollider>());
        }

        // get boxcollider information from island and then remove it
        BoxCollider tempCollider = anIsland.gameObject.AddComponent<BoxCollider>();
        Vector3 islandColliderCenter = tempCollider.center;
        Vector3 islandColliderExtents = tempCollider.extents;
        DestroyImmediate(tempCollider);

        // and add a mesh collider, so we do not interfere with the sea battle areas!
        if (anIsland.gameObject.GetComponent<MeshCollider>() == null) {
            anIsland.gameObject.AddComponent<MeshCollider>();
        }

        // also set correct layer
        anIsland.gameObject.layer = GameData.levelLayer;
        islandTriggerGO.layer = GameData.islandRangeLayer;

        // create new collider to help detect when our ship is in range of the island
        BoxCollider islandNear = islandTriggerGO.AddComponent<BoxCollider>();
        islandNear.center = islandColliderCenter;
        // The trigger is 15 units larger than the island on every side. For example, extents (10,
        // 5, 10) become (25, 20, 25).
        islandNear.extents = islandColliderExtents + new Vector3(15.0f,15.0f,15.0f);
        islandNear.isTrigger = true;
    }

	public void ResetIslands() {
        GameData.newIslands = new List<string>(GameData.allIslands);
        GameData.visitedIslands.Clear();
        GameData.completedIslands.Clear();

        // reset flags (destroy arrow and add flag)
        GameObject flag;
        foreach (GameObject island in pNameToIslandGO.Values) {
            foreach (Transform child in island.transform) {
                if (child.name.Contains("Flag")) {
                    // destroy arrow
                    if (child.childCount > 0) Destroy(child.GetChild(0).gameObject);

                    // create new flag
                    flag = Loader.LoadGameObject("Shared", "Misc/IslandAvailableFlag_Prefab");
                    flag.transform.parent = child;
                    flag.transform.localPosition = Vector3.zero;
                    flag.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f));

                    break;
                }
            }
            // reset the islands near colliders as well
            this.CreateIslandTrigger(island.transform);
        }

        // reset the island triggers
        if (GameData.player.playerScript != null && GameData.player.playerScript.GetShipScript() != null) {
            GameData.player.playerScript.GetShipScript().ResetIslandTriggers();
        }

        // remove treasures from holes
        foreach (KeyValuePair<string, List<HoleScript>> pair in pIslandDic) {
            foreach (HoleScript holeScript in pair.Value) {
                holeScript.Reset();
            }
        }

        // Get treasures to hide in the world
        this.DistributeTreasures();
	}

    public void DistributeTreasures() {
		// remove any treasures in the holes
		foreach (KeyValuePair<string, List<HoleScript>> pair in pIslandDic) {
			foreach (HoleScript holeScript in pair.Value) {
				if (holeScript.treasureGO != null) {
					GameObject.Destroy(holeScript.treasureGO);
				}
				// Holes must be emptied first, because the bad-treasure pass below fills only
				// holes whose treasure string is empty.
				holeScript.treasure = string.Empty;
			}
		}

        // place some new hidden treasures, first create a local copy of the possible of items
        Dictionary<string, DicEntry> treasurePlacementDic = Data.Shared["Treasures"].d;

        List<string> goodTreasures = treasurePlacementDic["GoodTreasures"].l.ConvertAll<string>(x => x.s);
        List<string> defaultTreasures = treasurePlacementDic["DefaultTreasures"].l.ConvertAll<string>(x => x.s);
        List<string> badTreasures = treasurePlacementDic["BadTreasures"].l.ConvertAll<string>(x => x.s);

        List<string> availableIslands = new List<string>(pIslandDic.Keys);

        // now get a list of random islands: one for each good treasure
        List<string> goodTreasureIslands = new List<string>();
        // Each good treasure gets a different island, because chosen islands are removed from
        // availableIslands. This needs at least as many islands as good treasures.
        for(int i = 0; i < goodTreasures.Count; i++) {
            int randomIndex = UnityEngine.Random.Range(0, availableIslands.Count);
            goodTreasureIslands.Add(availableIslands[randomIndex]);
            availableIslands.RemoveAt(randomIndex);
        }

		// Now create list of holes for every island
		List<HoleScript> holes;

        List<string> islandsList = new List<string>(pIslandDic.Keys);
        foreach (string anIsland in islandsList) {
            holes = pIslandDic[anIsland];

            // in the first iteration, place a random good one on the island and a random default one for the remaining
            int randomHole = UnityEngine.Random.Range(0, holes.Count);
            if (goodTreasureIslands.Contains(anIsland)) {
                // we need a hidden good treasure
                int randomIndex = UnityEngine.Random.Range(0, goodTreasures.Count);
                holes[randomHole].treasure = goodTreasures[randomIndex];
                holes[randomHole].treasureType = HoleScript.TreasureType.GOOD;
                goodTreasures.RemoveAt(randomIndex);
            }
            else {
                // any island without a special hidden treaure, has a default hidden treasure
                holes[randomHole].treasure = defaultTreasures[UnityEngine.Random.Range(0, defaultTreasures.Count)];
                holes[randomHole].treasureType = HoleScript.TreasureType.DEFAULT;
            }

            // refill the bad treasures for every island
			badTreasures = treasurePlacementDic["BadTreasures"].l.ConvertAll<string>(x => x.s);
			
            foreach (HoleScript holeScript in holes) {
                if (holeScript.treasure.Length == 0) {
                    // no treasure found, place one from list
                    int randomIndex = UnityEngine.Random.Range(0, badTreasures.Count);
                    holeScript.treasure = badTreasures[randomIndex];
                    holeScript.treasureType = HoleScript.TreasureType.BAD;
                    badTreasures.RemoveAt(randomIndex);
                }
            }
        }
	}

    public void HoleGivesTreasure(HoleScript aHoleScript) {
        // The animation is rewound so it replays from the start. Only bad treasures play it.
        aHoleScript.animation.Rewind();
        
        // instantiate the funny treasure beneath the hole
        GameObject treasure = null;
        if (aHoleScript.treasureType == HoleScript.TreasureType.BAD) {
            treasure = Loader.LoadGameObject("Shared", "Misc/BadTreasures/" + aHoleScript.treasure + "_Prefab");
            treasure.transform.parent = aHoleScript.transform.Find("BadTreasure");
            aHoleScript.animation.Play();
        }
        else {
            treasure = Loader.LoadGameObject("Shared", "Misc/GoodTreasures/" + aHoleScript.treasure + "_Prefab");
            treasure.transform.parent = aHoleScript.transform.Find("GoodTreasure");
        }
        treasure.transform.localPosition = Vector3.zero;
        treasure.transform.localRotation = Quaternion.identity;
        if (aHoleScript.treasureType == HoleScript.TreasureType.BAD) {
            treasure.transform.localScale = new Vector3(2.0f,2.0f,2.0f);
        }
        else {
            treasure.transform.localScale = new Vector3(3.0f,3.0f,3.0f);

            // extra: show the sparks!
            GameObject sparks = Loader.LoadGameObject("Shared", "Effects/TreasureSparks_PS");
            sparks.transform.parent = treasure.transform;
            sparks.transform.localPosition = new Vector3(0.0f, 0.0f, 0.2f);
        }

        // store the generated treasure, so we can remove it when restarting
        aHoleScript.treasureGO = treasure;

        // check if the hole was the last one on the island
        bool allHolesDug = true;
        // The island counts as cleared only when no hole on it is Active. This check runs after
        // the treasure above was placed.
        foreach (HoleScript script in pIslandDic[aHoleScript.island.name]) {
            allHolesDug = (allHolesDug && !script.Active);
        }

        if (allHolesDug) {
            // the island was the last active hole on the island, replace flag
            GameObject aCompleteFlag = null;
            foreach (Transform child in aHoleScript.island.transform) {
                if (child.name.StartsWith("TreasureFlag")) {
                    // The cleared flag takes the first child's local position and rotation, and
                    // that child is then destroyed.
                    Transform flagType = child.transform.GetChild(0);
                    aCompleteFlag = Loader.LoadGameObject("Shared", "Misc/IslandClearedFlag_Prefab");
                    aCompleteFlag.transform.parent = flagType.parent;
                    aCompleteFlag.transform.localPosition = flagType.localPosition;
                    aCompleteFlag.transform.localRotation = flagType.localRotation;
                    Destroy(flagType.gameObject);

                    break;
                }
            }
            if (aCompleteFlag == null) {
                Debug.LogError ("Did not replace flag! How can this be?! Did someone make a typo?");
            }

            // This uses the island recorded when the treasure hunt started. It must already be in
            // visitedIslands, which SetMiniGame in LevelScript fills.
            string islandName = GameData.currentIslandName.Replace("Ground", string.Empty);
            if (GameData.visitedIslands.Contains(islandName)) {
                GameData.completedIslands.Add(islandName);
            }
            else {
                Debug.LogError ("Island " + islandName + " was expected to in the visited list but wasn't!");
            }

            // AND REMOVE THE RANGE TRIGGER, BECAUSE THIS ISLAND DOES NOT NEED TO BE REVISITED
            Transform rangeTrigger = aHoleScript.island.transform.Find(aHoleScript.island.name+"RangeTrigger");
            GameData.player.playerScript.GetShipScript().ForceTriggerExit(rangeTrigger.collider);
            rangeTrigger.collider.enabled = false;
        }
    }

    public HoleScript GetFirstHoleOnIsland(string anIsland) {
        // The island needs at least one hole. The key is the full name that still contains
        // "Ground".
        return pIslandDic[anIsland][0];
    }

    public Transform GetBoyTransform(string anIsland) {
        // The dummy is looked up through the first hole's island, so this also throws for an
        // island without holes.
        foreach (Transform child in pIslandDic[anIsland][0].island.transform) {
            if (child.name.StartsWith("Boy")) {
                return child;
            }
        }
        Debug.LogError ("Boy dummy not found on island!");
        return null;
    }

    public Transform GetGirlTransform(string anIsland) {
        foreach (Transform child in pIslandDic[anIsland][0].island.transform) {
            if (child.name.StartsWith("Girl")) {
                return child;
            }
        }
        Debug.LogError ("Girl dummy not found on island!");
        return null;
    }
    
    public Transform GetAnimalTransform(string anIsland) {
        foreach (Transform child in pIslandDic[anIsland][0].island.transform) {
            if (child.name.StartsWith("Animal")) {
                return child;
            }
        }
        Debug.LogError ("Animal dummy not found on island!");
        return null;
    }

    void Update()
    {
		// Nothing runs until StartLevel sets updateGame. ResetGame clears it again.
		if (!Data.updateGame) return;

        // check if we need to turn the seabattle icon on
        UpdateSeaBattle();

        // check if we can board an island
        if (GameData.player.playerScript.GetShipScript().CanBoardIsland()) {
            Scripts.levelScript.TreasureHuntAvailable();
        }
        else {
            Scripts.levelScript.TreasureHuntNotAvailable();
        }
    }

    public void UpdateSeaBattle()
    {
        bool seaBattleOn = false;
        // set seabattle icon if one of the octopuses in the dictionary thinks so
        foreach (OctopusScript anOctScript in pOctopusScripts) {
            if (anOctScript.AbleForSeaBattle()) {
                seaBattleOn = true; 
                break;
            }
        }
        
        // set seabattle icon if one of the target practices in the dictionary thinks so
        foreach (TargetPracticeSetScript aTargetScript in pTargetSetsScripts) {
            if (aTargetScript.AbleForSeaBattle()) {
                seaBattleOn = true;
                break;
            }
        }
        
        // The icon stays off only when no octopus and no target set reports being able to battle.
        if (seaBattleOn) {
            GameData.player.playerScript.SeaBattleOn();
        }
        else {
            GameData.player.playerScript.SeaBattleOff();
        }
    }

    public void Reset()
    {
    }

	public Transform GetStartTransform() {
        // Needs at least one "StartPosition" child, or indexing an empty list throws.
        return pStartTransforms[UnityEngine.Random.Range(0, pStartTransforms.Count)];
	}

	public void SetPlayer() {
	}

	public OctopusScript GetInRangeOctopus() {
        foreach (OctopusScript anOctScript in pOctopusScripts) {
			if (anOctScript.PlayerInRange()) {
				return anOctScript;
			}
		}
        Debug.LogError ("No octopus was in range?! But the sea battle icon was on! Right?");
        return null;
    }

    public TargetPracticeSetScript GetInRangeTargetPractice() {
        foreach (TargetPracticeSetScript aTargetScript in pTargetSetsScripts) {
            // Range is judged here by AbleForSeaBattle, the same test UpdateSeaBattle uses for
            // target sets.
            if (aTargetScript.AbleForSeaBattle()) {
                return aTargetScript;
            }
        }
        Debug.LogError ("No octopus was in range?! But the sea battle icon was on! Right?");
        return null;
    }
}
