/*
 * Scrolls three pairs of objects (two land layers and the terrain) along direc, each pair at its
 * own speed. Whichever tile of a pair has fallen far enough behind the camera jumps to one spacing
 * past its partner, so the pair repeats endlessly. Every second it also spawns randomized copies
 * of each lstobj prefab, moves them with the terrain and destroys them once they are 8 units
 * behind the camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParalaxSrc : MonoBehaviour {

	public float vel_ter;
    public float vel_lan;
    public float vel_lan2;
    public Vector3 direc;
    public GameObject terrainA;
    public GameObject terrainB;
    public GameObject landsA;
    public GameObject landsB;
    public GameObject landsA2;
    public GameObject landsB2;
    public List<GameObject> lstobj;
    private GameObject cam;
    /// <summary>
    /// Spacing of each pair, taken in Start; each jump reuses it so the tiles keep that gap.
    /// </summary>
    private float distlan;
    private float distlan2;
    private float distter;
    /// <summary>
    /// These indices say which tile of a pair is currently trailing and being checked: 0 for A, 1
    /// for B.
    /// </summary>
    private int landidx;
    private int landidx2;
    private int teridx;
    private List<GameObject> objs = new List<GameObject>();

    // Start é chamado antes da primeira atualização de quadro
    void Start () {
        cam = GameObject.Find("Game").GetComponent<GameSrc>().cam;
        distlan = landsB.transform.position.x - landsA.transform.position.x;
        distlan2 = landsB2.transform.position.x - landsA2.transform.position.x;
        distter = terrainB.transform.position.x - terrainA.transform.position.x;
        // Criar runs at once and then every second while this component is active.
        InvokeRepeating("Criar", 0, 1);
    }

    private void Criar() {
        foreach(GameObject obj in lstobj) {
            GameObject nobj = Instantiate(obj, obj.transform.position, obj.transform.rotation);
            // The int overload of Random.Range gives a whole-degree yaw from 0 to 359.
            nobj.transform.Rotate(new Vector3(0, Random.Range(0, 360), 0));
            nobj.transform.localScale = obj.transform.localScale * Random.Range(0.8f, 1.2f);
            // Copies are snapped to the terrain's height; the int Random.Range shifts z by a whole
            // number from -2 to 1.
            nobj.transform.position = new Vector3(nobj.transform.position.x, terrainA.transform.position.y, nobj.transform.position.z + Random.Range(-2, 2));
            objs.Add(nobj);
        }
    }

    // Atualize é chamado uma vez por quadro
    void Update () {
        landsA.transform.position += direc * vel_lan * Time.deltaTime;
        landsB.transform.position += direc * vel_lan * Time.deltaTime;
        
        landsA2.transform.position += direc * vel_lan2 * Time.deltaTime;
        landsB2.transform.position += direc * vel_lan2 * Time.deltaTime;

        terrainA.transform.position += direc * vel_ter * Time.deltaTime;
        terrainB.transform.position += direc * vel_ter * Time.deltaTime;

        if(landidx == 0) {
            // Example: with the camera at x 10, landsA jumps once its x is -15 or less, landing
            // distlan beyond landsB; landidx then switches so B is watched next.
            if(landsA.transform.position.x <= cam.transform.position.x - 25) {
                landsA.transform.position = landsB.transform.position + new Vector3(distlan, 0, 0);
                landidx = 1;
            }
        } else {
            if(landsB.transform.position.x <= cam.transform.position.x - 25) {
                landsB.transform.position = landsA.transform.position + new Vector3(distlan, 0, 0);
                landidx = 0;
            }
        }

        if(landidx2 == 0) {
            if(landsA2.transform.position.x <= cam.transform.position.x - 26) {
                landsA2.transform.position = landsB2.transform.position + new Vector3(distlan2, 0, 0);
                landidx2 = 1;
            }
        } else {
            if(landsB2.transform.position.x <= cam.transform.position.x - 26) {
                landsB2.transform.position = landsA2.transform.position + new Vector3(distlan2, 0, 0);
                landidx2 = 0;
            }
        }

        if(teridx == 0) {
            if(terrainA.transform.position.x <= cam.transform.position.x - 16) {
                terrainA.transform.position = terrainB.transform.position + new Vector3(distter, 0, 0);
                teridx = 1;
            }
        } else {
            if(terrainB.transform.position.x <= cam.transform.position.x - 16) {
                terrainB.transform.position = terrainA.transform.position + new Vector3(distter, 0, 0);
                teridx = 0;
            }
        }

        // Spawned objects move at terrain speed so they stay in step with the ground.
        foreach(GameObject obj in objs) {
            if(obj != null) {
                if(obj.activeSelf) {
                    obj.transform.position += direc * vel_ter * Time.deltaTime;
                    if(obj.transform.position.x < cam.transform.position.x - 8) {
                        obj.SetActive(false);
                    }
                }
            }
        }

        // Inactive objects are destroyed in a second pass; destroyed entries stay in objs and then
        // compare equal to null, which the check skips.
        foreach(GameObject obj in objs) {
            if(obj != null) {
                if(!obj.activeSelf) {
                    Destroy(obj);
                }
            }
        }
    }
}
