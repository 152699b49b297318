/*
 * Holds the tile grid, each tile's per-resource counts and models, and the eggs on the map.
 * InitMapArray must run before any other call, because every lookup indexes mapArray[y][x], with
 * rows as y and columns as x. Each tile gets one hidden model per configured resource, and
 * ShowResourceModels shows a model whenever its count is positive. Eggs are tracked by id: the
 * model is swapped when the egg hatches and destroyed when a player connects from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour
{
    /// <summary>
    /// A struct, but its dictionaries are references, so writing mapArray[y][x].stock[r] changes
    /// the tile's shared dictionary even though the indexer returns a copy of the struct.
    /// </summary>
    public struct MapResource
    {
        public GameObject tiles;
        public Dictionary<Resource, GameObject> stockModel;
        public Dictionary<Resource, int> stock;
    };

    public struct EggInfo
    {
        public GameObject model;
        public int x, y;
    }

    [System.Serializable]
    public struct ResourceObject
    {
        public Resource resource;
        public GameObject resourceObject;
        public Vector3 shift;
    };

    private Dictionary<int, EggInfo> eggsArray = new Dictionary<int, EggInfo>();
    /// <summary>
    /// Built in Awake from the inspector array; a repeated resource makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<Resource, ResourceObject> resourceArray = new Dictionary<Resource, ResourceObject>();
    public GameObject mapTiles;
    public ResourceObject [] resourceObject;
    public GameObject eggModel;
    public GameObject eggHatched;
    public List<List<MapResource>> mapArray = new List<List<MapResource>>();
    
    public static Map instance;


    void Awake()
    {
        instance = this;

        foreach(ResourceObject obj in resourceObject)
        {
            resourceArray.Add(obj.resource, obj);
        }
    }

    public void InitMapArray(int x, int y)
    {
        // Row i is y and column j is x; calling this again appends more rows instead of replacing
        // the grid.
        for (int i = 0; i < y; i++)
        {
            mapArray.Add(new List<MapResource>());
            for (int j = 0; j < x; j++)
            {
                mapArray[i].Add(CreateNewTile(i, j));
            }
        }
    }

    public MapResource CreateNewTile(int i, int j)
    {
        MapResource newTile = new MapResource();

        newTile.stockModel = new Dictionary<Resource, GameObject>();
        newTile.stock = new Dictionary<Resource, int>();
        // Tiles sit 3.5 units apart, x along +X and y along -Z, so tile x 2, y 1 lands at (7, 0,
        // -3.5).
        newTile.tiles = Instantiate(mapTiles, new Vector3(j * 3.5f, 0, i * -3.5f), new Quaternion(0, 0, 0, 0), gameObject.transform.parent);

        foreach (KeyValuePair<Resource,ResourceObject> entry in resourceArray)
        {
            Debug.Log(entry.Key);
            // Each resource model is placed at the tile position plus that resource's shift,
            // hidden, and its count starts at 0.
            newTile.stockModel.Add(entry.Key, Instantiate(entry.Value.resourceObject));

            Vector3 pos = newTile.tiles.transform.position;
            newTile.stockModel[entry.Key].transform.position = pos + entry.Value.shift;
            newTile.stockModel[entry.Key].SetActive(false);
            newTile.stock.Add(entry.Key, 0);


        }
        // The tile component is given its grid coordinates.
        newTile.tiles.GetComponent<TilesInventory>().x = j;
        newTile.tiles.GetComponent<TilesInventory>().y = i;

        return newTile;
    }

    public void SetResource(int x, int y, Resource ressource, int quantity)
    {
        // Only the count changes; callers call ShowResourceModels to update the visuals.
        mapArray[y][x].stock[ressource] = quantity;
    }

    public void AddEgg(int egg, int number, int x, int y)
    {
        EggInfo egginfo = new EggInfo();
        Vector3 pos = mapArray[y][x].tiles.transform.position;
        // Eggs are placed at a fixed height of 0.26, whatever the tile's height.
        pos.y = 0.26f;
        egginfo.model = Instantiate(eggModel , pos, new Quaternion(0, 0, 0, 0), gameObject.transform.parent);
        egginfo.x = x;
        egginfo.y = y;
        // Add throws if the egg id is already present.
        eggsArray.Add(egg, egginfo);
    }

    public void EggHatching(int egg)
    {
        // The entry is read, its model replaced and the entry written back; the old model is
        // destroyed last, after its position has been reused.
        EggInfo egginfo = eggsArray[egg];
        GameObject oldModel = eggsArray[egg].model;
        egginfo.model = Instantiate(eggHatched, oldModel.transform.position, new Quaternion(0, 0, 0, 0), gameObject.transform.parent);
        eggsArray[egg] = egginfo;
        Destroy(oldModel);
    }

    public void EggToPlayer(int egg)
    {

        Destroy(eggsArray[egg].model);
        eggsArray.Remove(egg);
    }

    public void DestroyEgg(int egg) {
        // Removal is handed to the model's OnEggRemove; the entry itself stays in eggsArray.
        eggsArray[egg].model.GetComponent<OnEggRemove>().OnEggDeath();
    }

    public void ShowResourceModels(int x, int y)
    {
        foreach (KeyValuePair<Resource, GameObject> entry in mapArray[y][x].stockModel)
        {
            // Zero or negative counts hide the model.
            if (mapArray[y][x].stock[entry.Key] <= 0)
            {
                entry.Value.SetActive(false);
            }
            else
            {
                entry.Value.SetActive(true);
            }
        }
    }

    public void StartIncantation(int x, int y, int level)
    {
        mapArray[y][x].tiles.GetComponent<IncantationParticles>().StartIncantation();
    }

    public void EndIncantation(int x, int y, int result)
    {
        // A result of 0 plays the failure effect; any other value plays the success effect.
        if (result == 0)
            mapArray[y][x].tiles.GetComponent<IncantationParticles>().FailedIncantation();
        else
        mapArray[y][x].tiles.GetComponent<IncantationParticles>().SuccessIncantation();
    }
}
