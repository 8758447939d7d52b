/*
 * Sizes, shows and hides the editing grid from the dimensions stored on its Obstruction2D. Its
 * tiled texture, its scale and the obstruction's collider are all kept in step by SetGridSize.
 */
using UnityEngine;

namespace SME
{
    public class Grid2D : Singleton<Grid2D>
    {
        public GameObject grid;

        void Start()
        {
            int sizeX = (int) GetComponent<Obstruction2D>().GetDimensions().x;
            int sizeY = (int) GetComponent<Obstruction2D>().GetDimensions().y;
            SetGridSize(sizeX, sizeY);
            HideGrid();
        }

        public void ShowGrid()
        {
            grid.SetActive(true);
        }

        public void HideGrid()
        {
            grid.SetActive(false);
        }

        public void SetGridSize(int x, int y)
        {
            // Copies the shared material first, so changing the tiling affects only this grid's
            // renderer. A 10×6 grid tiles the texture 10 by 6 times and is scaled to 10 by 6.
            Material gridMaterial = new Material(grid.GetComponent<Renderer>().sharedMaterial);
            grid.GetComponent<Renderer>().sharedMaterial = gridMaterial;
            grid.GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(x, y);

            GetComponent<Obstruction2D>().SetDimensions(x, y);
            GetComponent<Obstruction2D>().SnapToGrid();
            grid.transform.localPosition = Vector3.zero;
            grid.transform.localScale = new Vector3(x, y, 1);
        }

        public Vector2 GetGridSize()
        {
            return new Vector2(GetComponent<Obstruction2D>().GetDimensions().x, GetComponent<Obstruction2D>().GetDimensions().y);
        }

        public Bounds GetBounds()
        {
            // Centred on the collider offset, with a float.MaxValue depth so any Z falls inside.
            return new Bounds(GetComponent<BoxCollider2D>().offset, new Vector3(GetComponent<Obstruction2D>().GetDimensions().x, GetComponent<Obstruction2D>().GetDimensions().y, float.MaxValue));
        }
    }
}
