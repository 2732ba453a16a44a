// Stand-in for Futile, the game's sprite layer: sprites and meshes hold what would be drawn, and
// containers keep their children. Nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

public class FSprite {
    public float x, y, rotation;
    public Color color = new Color(1f, 1f, 1f);
    public FContainer container;

    public FSprite(string elementName) { }
}

public class TriangleMesh : FSprite {
    public Vector2[] vertices;
    public Color[] verticeColors;

    TriangleMesh(int vertexCount, bool customColor) : base("Futile_White") {
        vertices = new Vector2[vertexCount];
        if (customColor) verticeColors = new Color[vertexCount];
    }

    // A strip of quads, four vertices a segment; pointyTip only changes the triangles drawn.
    public static TriangleMesh MakeLongMesh(int segments, bool pointyTip, bool customColor) => new TriangleMesh(segments * 4, customColor);

    public void MoveVertice(int ind, Vector2 pos) { vertices[ind] = pos; }
}

public class FContainer {
    public readonly List<FSprite> children = new List<FSprite>();

    public void AddChild(FSprite node) {
        node.container?.children.Remove(node);
        children.Add(node);
        node.container = this;
    }
}
