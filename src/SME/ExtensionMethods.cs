using UnityEngine;

namespace SME
{
    // Static class extentions
    public static class ExtensionMethods
    {
        // Sets the layer of an object and all of its children to a new layer
        public static void SetLayerRecursively(GameObject obj, int newLayer)
        {
            if (null == obj) {
                return;
            }

            obj.layer = newLayer;

            foreach (Transform child in obj.transform) {
                if (null == child) {
                    continue;
                }

                SetLayerRecursively(child.gameObject, newLayer);
            }
        }

        // Extension method for Instantiate to force the instance to have the same name as the object
        public static GameObject Instantiate(this GameObject obj, Vector3 postion, Quaternion rotation)
        {
            GameObject newObject = GameObject.Instantiate(obj, postion, rotation);
            newObject.name = obj.name;

            return newObject;
        }

        // Additional Instantiate method to use a Vector3 rotation instead of a quaternion rotation
        public static GameObject Instantiate(this GameObject obj, Vector3 postion, Vector3 rotation)
        {
            Quaternion newRotation = Quaternion.Euler(rotation);
            GameObject newObject = GameObject.Instantiate(obj, postion, newRotation);
            newObject.name = obj.name;

            return newObject;
        }

        // Checks if an object fits in a cube with a set dimensions
        public static bool FitsInCube(this Collider collider, Vector3 cubeCenterPosition, Vector3 cubeDimensions)
        {
            // Modify the cube dimensions by the collide dimensions since we are basing the cube dimensions on the center of the object's collider
            cubeDimensions.x = Mathf.Abs(cubeDimensions.x) - collider.bounds.size.x;
            cubeDimensions.y = Mathf.Abs(cubeDimensions.y) - collider.bounds.size.y;
            cubeDimensions.z = Mathf.Abs(cubeDimensions.z) - collider.bounds.size.z;

            // Determine if the collider's center point is inside the cube's dimensions
            if ( (collider.bounds.center.x > cubeCenterPosition.x - (cubeDimensions.x / 2)) &&
                (collider.bounds.center.y > cubeCenterPosition.y - (cubeDimensions.y / 2)) &&
                (collider.bounds.center.z > cubeCenterPosition.z - (cubeDimensions.z / 2)) &&
                (collider.bounds.center.x < cubeCenterPosition.x + (cubeDimensions.x / 2)) &&
                (collider.bounds.center.y < cubeCenterPosition.y + (cubeDimensions.y / 2)) &&
                (collider.bounds.center.z < cubeCenterPosition.z + (cubeDimensions.z / 2)) )
            {
                return true;
            }

            return false;
        }

        // Checks if an object fits in a cube with a set dimensions
        public static bool FitsInCube(this Collider2D collider, Vector3 cubeCenterPosition, Vector3 cubeDimensions)
        {
            // Modify the cube dimensions by the collide dimensions since we are basing the cube dimensions on the center of the object's collider
            cubeDimensions.x = Mathf.Abs(cubeDimensions.x) - collider.bounds.size.x;
            cubeDimensions.y = Mathf.Abs(cubeDimensions.y) - collider.bounds.size.y;
            cubeDimensions.z = Mathf.Abs(cubeDimensions.z) - collider.bounds.size.z;

            // Determine if the collider's center point is inside the cube's dimensions
            if ( (collider.bounds.center.x > cubeCenterPosition.x - (cubeDimensions.x / 2)) &&
                (collider.bounds.center.y > cubeCenterPosition.y - (cubeDimensions.y / 2)) &&
                (collider.bounds.center.z > cubeCenterPosition.z - (cubeDimensions.z / 2)) &&
                (collider.bounds.center.x < cubeCenterPosition.x + (cubeDimensions.x / 2)) &&
                (collider.bounds.center.y < cubeCenterPosition.y + (cubeDimensions.y / 2)) &&
                (collider.bounds.center.z < cubeCenterPosition.z + (cubeDimensions.z / 2)) )
            {
                return true;
            }

            return false;
        }
    }
}
