/*
 * Scatters pooled background props onto newly placed terrain and removes them once they fall
 * behind the camera. Each MeshPlaced event from Terrain gives a 7% chance of placing one prop just
 * past the camera's right edge through TerrainSpawner.Spawn. Update hands props back once they are
 * more than one unit left of the view.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundSpawner : TerrainSpawner
{
    public List<GameObject> Prefabs;
    public float PrefabScale = 0.5f;
    public Terrain2d Terrain;

    private GameObjectPool pool;


    private void Awake()
    {
        pool = new GameObjectPool(Prefabs, 25);
        pool.Parent = this.transform;
        pool.Initialise();

        Terrain.MeshPlaced += onMeshPlaced;
    }

    private void onMeshPlaced(object sender, System.EventArgs e)
    {
        spawn();
    }

    void spawn()
    {
        if (Random.value > 0.93f)
        {
            var go = pool.Next();

            go.SetActive(true);
            // The -0.03 offset sets the prop slightly into the surface. If the raycast finds no
            // ground, the prop keeps its last position.
            Spawn(go, -0.03f);

            // With PrefabScale 0.5, the uniform scale lands between 0.2 and 0.6.
            var d = Random.Range(0.4f, 1.2f) * PrefabScale;
            go.transform.localScale = new Vector3(d, d, d);
        }
    }

    private void Update()
    {
        for (var i = 0; i < pool.UsedObjects.Count; i++)
        { 
            var pc = pool.UsedObjects[i];
            var cameraLeft = Camera2d.transform.position.x - Camera2d.CameraWidth * 0.5f;

            if (pc.transform.position.x < cameraLeft - 1)
            {
                pc.SetActive(false);
                pool.Return(pc);
            }
        }
    }

    private void OnDestroy()
    {
        Terrain.MeshPlaced -= onMeshPlaced;
    }
}
