/*
 * Places a prop on an area object passed to SpawnProp. The area's floored x and z scale choose one
 * of the size-matched prefab arrays, and a random prefab is taken from it. When no array matches,
 * the code builds a parent holding randomly scattered props and a floor. Every spawned object is
 * added to activePrefabs so that resetAll can destroy it. Each spawned object grows from zero
 * scale with an iTween bounce, while its child named "Floor" tweens to the area's footprint. Awake
 * sets the static instance, so it must run before other code calls PropSpawner.instance.SpawnProp.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropSpawner : MonoBehaviour
{
    [HideInInspector]
    public enum AreaOrientation { ON_LEFT = 0, ON_RIGHT = 1 }

    public Vector3 initScale;
    public Vector3 finalScale;
    public float animTime;

    public GameObject[] modules_1x1, modules_2x1, modules_3x1, modules_1x2, modules_2x2, modules_3x2, modules_1x3, modules_2x3;

    public GameObject[] propsForProcedural;
    public GameObject FloorPrefab;

    /// <summary>
    /// SpawnProp and AnimateProp read these private values, so every spawn tweens from zero scale
    /// to unit scale over 0.8 seconds.
    /// </summary>
    private Vector3 _initScale = Vector3.zero;
    private Vector3 _finalScale = Vector3.one;
    private float _animTime = 0.8f;

    /// <summary>
    /// Holds each spawned prefab copy or procedural parent until resetAll destroys it. It is
    /// created in Awake, so resetAll and SpawnProp need Awake to have run.
    /// </summary>
    private List<GameObject> activePrefabs;

    public static PropSpawner instance;

    void Awake()
    {
        instance = this;
        activePrefabs = new List<GameObject>();
    }

    /// <summary>
    /// Removing all listeners first leaves SpawnProp as the only handler of PropSpaceAvailable, and
    /// calling this repeatedly never adds a second subscription.
    /// </summary>
    private void OnGamemodeChange()
    {
        GameManager.instance.blockManager.PropSpaceAvailable.RemoveAllListeners();
        GameManager.instance.blockManager.PropSpaceAvailable.AddListener(SpawnProp);
    }

    public void resetAll()
    {
        // Walks backwards so the list index stays valid, then clears the list so no destroyed
        // entry stays in it.
        for (int i = activePrefabs.Count - 1; i > -1; i--)
        {
            Destroy(activePrefabs[i].gameObject);
        }
        activePrefabs.Clear();
    }

    public void SpawnProp(GameObject area)
    {
        // An area with zero scale, or sitting exactly at the world origin, counts as no space and
        // spawns nothing.
        if (area.transform.localScale == Vector3.zero || area.transform.position == Vector3.zero) { return; }

        // SelectProp returns null after it has already spawned, tracked and animated a procedural
        // module itself, so the null check below avoids a second spawn.
        GameObject prefab = SelectProp(area);

        if (prefab != null)
        {
            GameObject propZone = Instantiate(prefab, area.transform.position, Quaternion.identity);
            activePrefabs.Add(propZone);

            // Starting at zero scale lets the tween in AnimateProp grow the prop into view.
            propZone.transform.localScale = _initScale;
            AnimateProp(propZone, area);
        }
    }

    /// <summary>
    /// Scales are floored before matching. An area of (2.7, 1, 1.4) gives width 2 and length 1, so
    /// modules_2x1 is used. Width must equal 3 exactly for the 3-wide arrays, so a width of 4 falls
    /// to the width &gt;= 2 branch; with length 3 that branch picks modules_2x3. A floored width or
    /// length of 0 matches nothing, for example (3, 1, 0.5), and takes the procedural path.
    /// </summary>
    private GameObject SelectProp(GameObject area)
    {
        GameObject[] array = null;

        float width = Mathf.Floor(area.transform.localScale.x);
        float length = Mathf.Floor(area.transform.localScale.z);

        if (width == 3)
        {
            if (length >= 2)
            {
                array = modules_3x2;
            }
            else if (length >= 1)
            {
                array = modules_3x1;
            }
        }
        else if (width >= 2)
        {
            if (length == 3)
            {
                array = modules_2x3;
            }
            else if (length >= 2)
            {
                array = modules_2x2;
            }
            else if (length >= 1)
            {
                array = modules_2x1;
            }
        }
        else if (width >= 1)
        {
            if (length == 3)
            {
                array = modules_1x3;
            }
            else if (length >= 2)
            {
                array = modules_1x2;
            }
            else if (length >= 1)
            {
                array = modules_1x1;
            }
        }

        // The procedural path does its own tracking and animating here, since the caller only
        // handles a returned prefab.
        if (array != null)
        {
            return GetFromArray(array);
        }
        else
        {
            GameObject proceduralModule = SpawnProceduralModule(area);
            activePrefabs.Add(proceduralModule);
            AnimateProp(proceduralModule, area);
            return null;
        }
    }

    private GameObject GetFromArray(GameObject[] modules)
    {
        // Random.Range with int bounds excludes the maximum, so the index runs from 0 to Length -
        // 1.
        int randomIndex = Random.Range(0, modules.Length);

        return modules[randomIndex];
    }

    private GameObject SpawnProceduralModule(GameObject area)
    {

        float width = area.transform.localScale.x;
        float length = area.transform.localScale.z;

        // Props are scattered over the middle 60% of the area. A width of 5 centred at x = 10
        // gives x positions from 8.5 to 11.5.
        float minXPos = area.transform.position.x - (width * 0.6f / 2);
        float maxXPos = area.transform.position.x + (width * 0.6f / 2);

        float minZPos = area.transform.position.z - (length * 0.6f / 2);
        float maxZPos = area.transform.position.z + (length * 0.6f / 2);

        // The prop count is the area plus 2, floored. A 2.5 by 1.2 area gives 3 + 2 = 5 props.
        int iterations = Mathf.FloorToInt(width * length + 2);

        GameObject parent = new GameObject();
        parent.name = "Procedural Module";
        parent.transform.position = area.transform.position;

        for (int i = 0; i < iterations; i++)
        {
            int rand = Random.Range(0, propsForProcedural.Length);

            GameObject prop = Instantiate(propsForProcedural[rand].gameObject, new Vector3(Random.Range(minXPos, maxXPos), 0, Random.Range(minZPos, maxZPos)), Quaternion.identity);

            prop.transform.parent = parent.transform;

            // Resetting local y to 0 after parenting puts each prop at the parent's height rather
            // than at world height 0.
            prop.transform.localPosition = new Vector3(prop.transform.localPosition.x, 0f, prop.transform.localPosition.z);
        }

        GameObject floor = Instantiate(FloorPrefab, area.transform.position, FloorPrefab.transform.rotation);
        floor.transform.localScale = area.transform.localScale;
        floor.transform.parent = parent.transform;
        // The floor sits 0.02 above the parent's origin, copies the area's scale and keeps the
        // prefab's own rotation. It is named "Floor" so AnimateProp can find it.
        floor.transform.localPosition = new Vector3(0f, 0.02f, 0f);
        floor.name = "Floor";

        // The parent starts at zero scale so AnimateProp's tween grows the whole module.
        parent.transform.localScale = Vector3.zero;

        return parent;
    }

    private void AnimateProp(GameObject prop, GameObject area)
    {
        iTween.ScaleTo(prop, iTween.Hash("scale", _finalScale, "time", _animTime, "easetype", iTween.EaseType.easeOutBounce));

        // Expects a child named "Floor" on every animated object, whether a prefab copy or a
        // procedural parent.
        GameObject floor = prop.transform.Find("Floor").gameObject;

        // The floor's target uses the area's x and z as its own x and y, with z fixed at 1. It
        // finishes in half the prop's tween time.
        iTween.ScaleTo(floor, iTween.Hash("scale", new Vector3(area.transform.localScale.x, area.transform.localScale.z, 1f), "time", _animTime / 2f, "easetype", iTween.EaseType.easeOutBounce));
    }

}
