using UnityEngine;

namespace SME
{
    // Grid (Singleton)
    // Handles the background grid for the map
    public class Grid : Singleton<Grid>
    {
        public GameObject grid; // The grid object

        // MonoBehaviour
        void Start()
        {
            // Get the default dimensiosn of the grid
            int x = (int)this.GetComponent<Obstruction>().GetDimensions().x;
            int z = (int)this.GetComponent<Obstruction>().GetDimensions().z;

            // Set the size of the grid
            this.SetGridSize(x, z);

            // Hide the grid when the map first loads
            this.HideGrid();
        }

        // Methods

        // Shows the grid of tiles
        public void ShowGrid()
        {
            this.grid.SetActive(true);
        }

        // Hides the grid of tiles
        public void HideGrid()
        {
            this.grid.SetActive(false);
        }

        // Sets the size of the grid and the tiles on the grid
        public void SetGridSize(int x, int z)
        {
            this.grid.transform.localScale = new Vector3(x, z, 1);
            var copyMaterial = new Material(grid.GetComponent<Renderer>().sharedMaterial);
            grid.GetComponent<Renderer>().sharedMaterial = copyMaterial;
            grid.GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(x, z);
            this.GetComponent<Obstruction>().SetDimensions(x, 1, z);
        }


        public Vector2 GetGridSize()
        {
            return new Vector2(this.GetComponent<Obstruction>().GetDimensions().x, this.GetComponent<Obstruction>().GetDimensions().z);
        }

        // Get the bounds of the grid
        public Bounds GetBounds()
        {
            return new Bounds(this.GetComponent<BoxCollider>().center, new Vector3(this.GetComponent<Obstruction>().GetDimensions().x, float.MaxValue, this.GetComponent<Obstruction>().GetDimensions().z));
        }
    }
}
