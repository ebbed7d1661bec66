using UnityEngine;

/// <summary>
/// Builds the 3D logo: a box as wide as 1, as high as the texture's aspect and as deep as asked.
/// </summary>
public class ZDimCreator : MonoBehaviour
{
    public MeshFilter LogoMesh;

    public void Create3Dim(Texture2D texture, float depth, bool setAsCurrent)
    {
        float x = 0.5f, y = 0.5f * texture.height / texture.width, z = depth / 2;
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[]
        {
            new Vector3(-x, -y, -z), new Vector3(x, -y, -z), new Vector3(x, y, -z), new Vector3(-x, y, -z),
            new Vector3(-x, -y, z), new Vector3(x, -y, z), new Vector3(x, y, z), new Vector3(-x, y, z)
        };
        mesh.triangles = new int[]
        {
            0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4,
            3, 7, 6, 3, 6, 2, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5
        };

        if (LogoMesh != null)
        {
            LogoMesh.mesh = mesh;
        }
        if (setAsCurrent)
        {
            GetComponent<GameController>()._currentLogo3DimMesh = mesh;
        }
    }
}
