/*
 * Bends a mesh in place along an arc, run from the component's editor context menu. Each vertex
 * turns by an angle that grows linearly with its distance from a pivot, which fromPosition slides
 * between the ends of the mesh's extent; with rotate 90, length 10 and fromPosition 0.5, a vertex
 * at z 5 turns by -45·(5/10) = -22.5°. X and Y bend along z, Z along x.
 */
using UnityEngine;

public class BendText : MonoBehaviour {
    public enum BendAxis { X, Y, Z };
    public BendAxis axis;
    public float rotate = 90f;
    public float fromPosition = 0.5f;

    Mesh mesh;
    Vector3[] vertices;

    [ContextMenu("Bend text")]
    void BendTextNow() {
        // MeshFilter.mesh makes a per-object copy on first access, so the shared asset is left
        // untouched.
        this.mesh = GetComponent<MeshFilter>().mesh;
        // mesh.vertices returns a copy; edits take effect only when assigned back below.
        this.vertices = mesh.vertices;

        if (axis == BendAxis.X) {
            float length = mesh.bounds.size.z;
            for (int i = 0; i < vertices.Length; i++) {
                float posZ = Mathf.Lerp(length / 2f, -length / 2f, fromPosition);
                float actualZ = vertices[i].z + posZ;
                float rot = -rotate / 2 * (actualZ / length);
                // cos(90 - rot) equals sin(rot), so this subtracts 2·x·sin(rot) from the distance
                // before rotating.
                actualZ -= 2 * vertices[i].x * Mathf.Cos((90 - rot) * Mathf.Deg2Rad);
                vertices[i].x += actualZ * Mathf.Sin(rot * Mathf.Deg2Rad);
                vertices[i].z = actualZ * Mathf.Cos(rot * Mathf.Deg2Rad) - posZ;
            }
        } else if (axis == BendAxis.Y) {
            float length = mesh.bounds.size.z;
            for (int i = 0; i < vertices.Length; i++) {
                float posZ = Mathf.Lerp(length / 2f, -length / 2f, fromPosition);
                float actualZ = vertices[i].z + posZ;
                float rot = -rotate / 2 * (actualZ / length);
                actualZ -= 2 * vertices[i].y * Mathf.Cos((90 - rot) * Mathf.Deg2Rad);
                vertices[i].y += actualZ * Mathf.Sin(rot * Mathf.Deg2Rad);
                vertices[i].z = actualZ * Mathf.Cos(rot * Mathf.Deg2Rad) - posZ;
            }
        } else if (axis == BendAxis.Z) {
            float length = mesh.bounds.size.x;
            for (int i = 0; i < vertices.Length; i++) {
                float posZ = Mathf.Lerp(length / 2f, -length / 2f, fromPosition);
                float actualZ = vertices[i].x + posZ;
                float rot = -rotate / 2 * (actualZ / length);
                actualZ -= 2 * vertices[i].y * Mathf.Cos((90 - rot) * Mathf.Deg2Rad);
                vertices[i].y += actualZ * Mathf.Sin(rot * Mathf.Deg2Rad);
                vertices[i].x = actualZ * Mathf.Cos(rot * Mathf.Deg2Rad) - posZ;
            }
        }
        mesh.vertices = vertices;
        mesh.RecalculateBounds();
        return;
    }
}
