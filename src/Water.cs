/*
 * Simulates a 2D water surface as a row of spring-linked nodes. It is drawn as a LineRenderer line
 * plus one quad mesh for each gap between nodes, and each gap also gets a box trigger. Awake runs
 * CreateWater, which builds the arrays, meshes and triggers. FixedUpdate then steps the springs,
 * spreads height differences to neighbours, adds a cosine wave, and rebuilds meshes and triggers
 * from yPos. Splash sets one node's speed, SetHeight shifts the rest level, and waveSize,
 * waveSpeed and waveFrequency feed the wave term.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    float[] xPos;
    float[] yPos;
    float[] speeds;
    float[] accelerations;

    /// <summary>
    /// springConstant pulls each node back toward top, damping turns speed into force against the
    /// motion, and spread is the share of a height difference passed to a neighbour per pass.
    /// </summary>
    const float springConstant = 0.02f;
    const float damping = 0.04f;
    const float spread = 0.05f;

    [SerializeField] float z = -1f;
    [SerializeField] float mass = 1f;
    [SerializeField] int nodesPerUnity = 1;

    LineRenderer surface;
    [SerializeField] Material mat;

    [SerializeField] GameObject waterMesh;
    GameObject[] meshObjects;
    GameObject[] colliders;

    Mesh[] meshes;

    public float left;
    public float width;

    public float top;
    public float bottom;

    [HideInInspector] public float waveSize;
    [HideInInspector] public float waveSpeed;
    [HideInInspector] public float waveFrequency;

    int nodeCount;

    [SerializeField] LayerMask waterLayer;

    private void Awake()
    {
        mat.color = Color.blue;
        CreateWater();
    }

    public void CreateWater()
    {
        // range is the segment count and must be at least 1 for the spacing division below. With
        // width 20.4 and nodesPerUnity 2, RoundToInt gives 20, so range is 40 and there are 41
        // nodes.
        int range = Mathf.RoundToInt(width) * nodesPerUnity;
        nodeCount = range + 1;
        surface = gameObject.AddComponent<LineRenderer>();
        surface.material = mat;
        surface.material.renderQueue = 1000;
        surface.positionCount = nodeCount;
        surface.startWidth = 2;
        surface.endWidth = 2;
        surface.sortingOrder = 100;
        
        xPos = new float[nodeCount];
        yPos = new float[nodeCount];
        speeds = new float[nodeCount];
        accelerations = new float[nodeCount];
        meshObjects = new GameObject[range];
        meshes = new Mesh[range];
        colliders = new GameObject[range];

        for (int i = 0; i < nodeCount; i++)
        {
            // Spacing uses the unrounded width, so the last node sits exactly at left + width.
            xPos[i] = left + width * i / range;
            yPos[i] = top;
            speeds[i] = 0;
            accelerations[i] = 0;

            surface.SetPosition(i, new Vector3(xPos[i], yPos[i], z));
        }

        for (int i = 0; i < range; i++)
        {
            meshes[i] = new Mesh();
            Vector3[] Vertices = new Vector3[4];

            // Vertices 0 and 1 follow the surface and 2 and 3 sit at bottom; triangles 0-1-3 and
            // 3-2-0 cover the quad.
            Vertices[0] = new Vector3(xPos[i], yPos[i], z);
            Vertices[1] = new Vector3(xPos[i + 1], yPos[i + 1], z);
            Vertices[2] = new Vector3(xPos[i], bottom, z);
            Vertices[3] = new Vector3(xPos[i + 1], bottom, z);

            Vector2[] uvs = new Vector2[4];
            uvs[0] = new Vector2(0, 1);
            uvs[1] = new Vector2(1, 1);
            uvs[2] = new Vector2(0, 0);
            uvs[3] = new Vector2(1, 0);

            int[] tris = new int[6] { 0, 1, 3, 3, 2, 0 };

            meshes[i].vertices = Vertices;
            meshes[i].uv = uvs;
            meshes[i].triangles = tris;

            meshObjects[i] = Instantiate(waterMesh, Vector3.zero, Quaternion.identity);
            meshObjects[i].GetComponent<MeshFilter>().mesh = meshes[i];
            meshObjects[i].transform.parent = transform;

            colliders[i] = new GameObject();
            colliders[i].name = "Trigger";
            colliders[i].AddComponent<BoxCollider2D>();
            colliders[i].transform.parent = transform;
            // Each trigger is centred on its segment and half the water depth below the node, then
            // scaled to the segment width and full depth, so it fills the column.
            colliders[i].GetComponent<BoxCollider2D>().transform.position = new Vector3(left + width * (i + 0.5f) / range, yPos[i] - (top - bottom) / 2, 0);
            colliders[i].GetComponent<BoxCollider2D>().transform.localScale = new Vector3(width / range, top - bottom, 1);
            colliders[i].GetComponent<BoxCollider2D>().isTrigger = true;
            colliders[i].AddComponent<WaterDetection>();
            colliders[i].tag = "Water";
            // Log base 2 turns a single-bit mask into its layer index: mask 256 gives layer 8.
            colliders[i].layer = (int)Mathf.Log(waterLayer.value, 2);
        }
    }

    void CreateWaves()
    {
        for (int i = 0; i < nodeCount; i++)
        {
            // The offset is added to yPos itself, so the springs pull it back toward top on the
            // next step. The phase grows with node index and Time.time, which makes the wave
            // travel.
            yPos[i] += waveSize * Mathf.Cos((2 * Mathf.PI / yPos.Length) * waveFrequency * i + waveSpeed * Time.time);
        }
    }

    void UpdateMeshes()
    {
        for (int i = 0; i < nodeCount - 1; i++)
        {
            Vector3[] Vertices = new Vector3[4];
            Vertices[0] = new Vector3(xPos[i], yPos[i], z);
            Vertices[1] = new Vector3(xPos[i + 1], yPos[i + 1], z);
            Vertices[2] = new Vector3(xPos[i], bottom, z);
            Vertices[3] = new Vector3(xPos[i + 1], bottom, z);
            meshes[i].vertices = Vertices;
            // Bounds are recalculated after the vertices move so the renderer's culling box
            // follows the surface.
            meshObjects[i].GetComponent<MeshFilter>().sharedMesh.RecalculateBounds();
        }
    }

    void UpdateCollisions()
    {
        for (int i = 0; i < nodeCount - 1; i++)
        {
            // Each trigger follows its left node's current height every fixed step.
            colliders[i].GetComponent<BoxCollider2D>().transform.position = new Vector3(left + width * (i + 0.5f) / (nodeCount - 1), yPos[i] - (top - bottom) / 2, 0);
            colliders[i].GetComponent<BoxCollider2D>().transform.localScale = new Vector3(width / (yPos.Length - 1), top - bottom, 1);
        }
    }

    private void FixedUpdate()
    {
        for (int i = 0; i < nodeCount; i++)
        {
            xPos[i] = left + width * i / (nodeCount - 1);
            // This is a damped spring force. A node 1 unit above top with speed 0 gets force 0.02,
            // and with mass 1 an acceleration of -0.02.
            float force = springConstant * (yPos[i] - top) + speeds[i] * damping;
            accelerations[i] = -force / mass;
            // Position advances with the old speed before the new acceleration is applied.
            yPos[i] += speeds[i];
            speeds[i] += accelerations[i];

            surface.SetPosition(i, new Vector3(xPos[i], yPos[i], z));
        }

        float[] leftDeltas = new float[xPos.Length];
        float[] rightDeltas = new float[xPos.Length];

        // Eight passes push spread times each height difference into the neighbours' speeds. The
        // first and last nodes count as neighbours, so the surface wraps at its ends.
        for (int j = 0; j < 8; j++)
        {
            for (int i = 0; i < nodeCount; i++)
            {
                if (i > 0)
                {
                    leftDeltas[i] = spread * (yPos[i] - yPos[i - 1]);
                    speeds[i - 1] += leftDeltas[i];
                }
                else
                {
                    leftDeltas[i] = spread * (yPos[i] - yPos[yPos.Length - 1]);
                    speeds[yPos.Length - 1] += leftDeltas[i];
                }

                if (i < xPos.Length - 1)
                {
                    rightDeltas[i] = spread * (yPos[i] - yPos[i + 1]);
                    speeds[i + 1] += rightDeltas[i];
                }
                else
                {
                    rightDeltas[i] = spread * (yPos[i] - yPos[0]);
                    speeds[0] += rightDeltas[i];
                }
            }
        }
        // Only the deltas left from the last pass are added to the neighbours' heights.
        for (int i = 0; i < nodeCount; i++)
        {
            if (i > 0)
            {
                yPos[i - 1] += leftDeltas[i];
            }
            else
            {
                yPos[yPos.Length - 1] += leftDeltas[i];
            }

            if (i < xPos.Length - 1)
            {
                yPos[i + 1] += rightDeltas[i];
            }
            else
            {
                yPos[0] += rightDeltas[i];
            }
        }

        // Waves are added after the spring step, and meshes and triggers are rebuilt from the
        // final yPos.
        CreateWaves();
        UpdateMeshes();
        UpdateCollisions();
    }

    public void Splash(float x, float velocity)
    {
        // x values outside the node range are ignored, which also keeps index inside the arrays.
        if(x >= xPos[0] && x <= xPos[xPos.Length - 1])
        {
            x -= xPos[0];
            // Converts the offset to a node index by the node spacing; with nodesPerUnity 1 an
            // offset of 7.6 hits node 8.
            int index = Mathf.RoundToInt(x * (nodeCount - 1) / width);
            // The velocity replaces the node's speed rather than adding to it.
            speeds[index] = velocity;
        }
    }

    public void SetHeight(float height)
    {
        // Every node moves by the same amount as top, so the wave shape is kept while the springs'
        // rest level changes.
        float difference = height - top;
        top = height;
        for(int i = 0; i < nodeCount; i++)
        {
            yPos[i] += difference;
        }
    }
}
