// Stand-in for the Unity engine: its parts (camera, physics, meshes, materials and renderers,
// particles, animator, rect transform), plain: nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Looks straight down: a screen point (x, y) is the point (x, 0, -y) from the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Host.objects.Where(obj => obj.tag == "MainCamera" && obj.activeInHierarchy).Select(obj => obj.GetComponent<Camera>()).FirstOrDefault(camera => camera != null && camera.enabled); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position + new Vector3(position.x, 0, -position.y), new Vector3(0, -1, 0));
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest hit among the box colliders of active objects, each an axis-aligned box.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            // Only BoxColliders are tested, ignoring rotation and scale, and only hit.transform is
            // filled; Unity also tests mesh and other colliders and fills point and distance.
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (GameObject obj in Host.objects.Where(obj => obj.activeInHierarchy))
            {
                foreach (BoxCollider box in obj.components.OfType<BoxCollider>())
                {
                    Vector3 min = obj.transform.position + box.center - box.size * 0.5f;
                    Vector3 max = min + box.size;
                    float near = 0;
                    float far = float.MaxValue;
                    for (int axis = 0; axis < 3 && near <= far; axis++)
                    {
                        float first = (min[axis] - ray.origin[axis]) / ray.direction[axis];
                        float second = (max[axis] - ray.origin[axis]) / ray.direction[axis];
                        if (float.IsNaN(first) || float.IsNaN(second))
                            continue;
                        near = System.Math.Max(near, System.Math.Min(first, second));
                        far = System.Math.Min(far, System.Math.Max(first, second));
                    }
                    if (near <= far && near < nearest)
                    {
                        nearest = near;
                        hit.transform = obj.transform;
                    }
                }
            }
            return hit.transform != null;
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        public Vector3[] normals = new Vector3[0];
        List<int[]> subMeshes = new List<int[]>();

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value)
                    subMeshes.Add(new int[0]);
            }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshes[submesh] = (int[])triangles.Clone();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    /// <summary>
    /// material is this renderer's own copy of sharedMaterial, made when first asked for.
    /// </summary>
    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material own;

        public Material material
        {
            // The copy takes only sharedMaterial's shader, whereas Unity's instance copies all the
            // material's properties.
            get { return own ?? (own = new Material(sharedMaterial?.shader)); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Playing never ends on its own here, while Unity stops a non-looping system after its
            // duration.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            // Any name is stored here; Unity sets only parameters the controller defines and warns
            // about others.
            integers[name] = value;
        }

        public int GetInteger(string name)
        {
            return integers.TryGetValue(name, out int value) ? value : 0;
        }
    }

    /// <summary>
    /// Kept beside the object's Transform; rect is the size, at the origin.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;

        public Rect rect
        {
            get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
        }
    }
}
