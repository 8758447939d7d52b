/*
 * Loads maps into the 2D editor or game by turning each map's XML into prefab instances under the
 * map root. Optional load balancing spreads this work across frames. On start it creates the grid
 * from its prefab if no grid exists, and it loads maps only in play mode. It reports map validity
 * from the canBuild flag of every PlacementObstruction2D in the scene. Loaded objects lose their
 * Obstruction2D, and a sprite manager is attached to the root once loading succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;
using System;

namespace SME
{
    /// <summary>
    /// Handles loading of maps in 2d
    /// </summary>
    [ExecuteInEditMode]
    public class MapManager2D : MapManager
    {
        /// <summary>
        /// Next id given to a loaded MovableObject. It is a field that this method never resets, so
        /// ids keep counting up across loads on the same manager.
        /// </summary>
        private int currentMovableObjectNodeId = 0;

        protected override void Start()
        {
            if (gridPrefab != null && Singleton<Grid2D>.Instance == null)
            {
                gridInstance = gridPrefab.Instantiate(Vector3.zero, Quaternion.identity);
                gridInstance.transform.parent = transform;
                gridInstance.GetComponent<Grid2D>().HideGrid();
            }

            // With ExecuteInEditMode, Start also runs in the editor. Map loading is limited to
            // play mode.
            if (Application.isPlaying)
            {
                LoadMaps();
            }
        }

        public override bool IsMapValid()
        {
            // A single unbuildable placement makes the map invalid, and a scene with none is
            // valid.
            foreach (PlacementObstruction2D placementObstruction in FindObjectsOfType<PlacementObstruction2D>())
            {
                if (!placementObstruction.canBuild)
                {
                    return false;
                }
            }
            return true;
        }

        public override GameObject[] GetInvalidObjects()
        {
            List<GameObject> g = new List<GameObject>();
            foreach (PlacementObstruction2D placementObstruction in FindObjectsOfType<PlacementObstruction2D>())
            {
                if (!placementObstruction.canBuild)
                {
                    g.Add(placementObstruction.gameObject);
                }
            }
            return g.ToArray();
        }

        protected override IEnumerator LoadMapObjects(Map map, bool useLoadBalancing, Action<bool, string> mapLoadedCallback)
        {
            if (Grid2D.Instance != null)
            {
                // The grid is resized to the map's size before any objects are placed.
                Grid2D.Instance.SetGridSize((int)map.GetMapSize().x, (int)map.GetMapSize().y);
            }

            //The editor's own scenes have no game whose darkness ring could be turned on
            if (MultiplayerHandler.instance != null)
            {
                MultiplayerHandler.instance.DarkLevelActivate(false);
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(map.GetXMLData());

            // Each Prefab node is expected to hold a Name, a Pos node and a Rot node, each with X,
            // Y and Z children.
            XmlNodeList objectList = xmlDoc.SelectNodes("Map/GameObjects/Prefab");

            bool error = false;

            float startTime = Time.realtimeSinceStartup;

            float currentLoadingTime = Time.realtimeSinceStartup;

            foreach (XmlNode node in objectList)
            {
                // The setting is in milliseconds and is divided by 1000 to compare with seconds.
                // With 16, the loop yields once a frame's work passes 0.016 s, then restarts the
                // timer.
                if (useLoadBalancing && Time.realtimeSinceStartup - currentLoadingTime > Singleton<SnappyMapEditor>.Instance.loadingMaxFrameTime / 1000)
                {
                    yield return new WaitForEndOfFrame();
                    currentLoadingTime = Time.realtimeSinceStartup;
                }

                string prefabName = node.SelectSingleNode("Name").InnerText;


                if (prefabName == "Special Blocks_DarkLevelRing" && MultiplayerHandler.instance != null)
                {
                    MultiplayerHandler.instance.DarkLevelActivate(true);
                }


                XmlNode positionNode = node.SelectSingleNode("Pos");
                float xPos, yPos;
                float zPos = 0;

                // Parsing uses the invariant culture so a decimal point always reads the same. On
                // failure TryParse leaves 0. Without a callback the loop carries on with that 0,
                // while with one the load stops and reports the failure.
                if (!float.TryParse(positionNode.SelectSingleNode("X").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out xPos))
                {
                    if (mapLoadedCallback != null)
                    {
                        mapLoadedCallback.Invoke(false, "Invalid position value, " + prefabName);
                        error = true;
                        break;
                    }
                }
                if (!float.TryParse(positionNode.SelectSingleNode("Y").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out yPos))
                {
                    if (mapLoadedCallback != null)
                    {
                        mapLoadedCallback.Invoke(false, "Invalid position value, " + prefabName);
                        error = true;
                        break;
                    }
                }
                if (!float.TryParse(positionNode.SelectSingleNode("Z").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out zPos))
                {
                    if (mapLoadedCallback != null)
                    {
                        mapLoadedCallback.Invoke(false, "Invalid position value, " + prefabName);
                        error = true;
                        break;
                    }
                }

                XmlNode rotationNode = node.SelectSingleNode("Rot");
                float xRot, yRot;
                float zRot = 0;

                if (!float.TryParse(rotationNode.SelectSingleNode("X").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out xRot))
                {
                    if (mapLoadedCallback != null)
                    {
                        mapLoadedCallback.Invoke(false, "Invalid rotation value, " + prefabName);
                        error = true;
                        break;
                    }
                }
                if (!float.TryParse(rotationNode.SelectSingleNode("Y").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out yRot))
                {
                    if (mapLoadedCallback != null)
                    {
                        mapLoadedCallback.Invoke(false, "Invalid rotation value, " + prefabName);
                        error = true;
                        break;
                    }
                }
                if (!float.TryParse(rotationNode.SelectSingleNode("Z").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out zRot))
                {
                    if (mapLoadedCallback != null)
                    {
                        mapLoadedCallback.Invoke(false, "Invalid rotation value, " + prefabName);
                        error = true;
                        break;
                    }
                }

                GameObject go = null;
                go = Singleton<SnappyMapEditor>.Instance.prefabManager.GetMapEditorPrefab(PrefabGroup.GetPrefabGroupFromGameObject(prefabName), PrefabGroup.GetGameObjectNameWithoutPrefabGroup(prefabName));

                // An unknown prefab name is replaced by missingPrefabGo so the map still loads.
                if (go == null)
                {
                    Debug.Log("!Warning !!! : Missing prefab in the xml. Name :   " + prefabName);
                    go = missingPrefabGo;
                }

                GameObject instantiatedPrefab = go.Instantiate(new Vector3(xPos, yPos, zPos), new Vector3(xRot, yRot, zRot));
                instantiatedPrefab.name = PrefabGroup.GetGameObjectNameWithPrefabGroup(PrefabGroup.GetPrefabGroupFromGameObject(prefabName), instantiatedPrefab.name);
                MovableObject movable = instantiatedPrefab.GetComponent<MovableObject>();
                if (movable)
                {
                    // Ids follow the order of the XML nodes, counting only objects with a
                    // MovableObject.
                    movable.movableObjectXmlId = currentMovableObjectNodeId;
                    ++currentMovableObjectNodeId;
                }
                instantiatedPrefab.transform.parent = GetMapRoot().transform;
                // The Obstruction2D is needed only while editing. Its OnDestroy also destroys the
                // BoxCollider2D it added.
                Destroy(instantiatedPrefab.GetComponent<Obstruction2D>());
            }

            if (mapLoadedCallback != null && !error)
            {
                mapLoadedCallback.Invoke(true, "Load time " + (Time.realtimeSinceStartup - startTime) + " seconds");
            }
            // Sprites are collected only after every object is in place, and not at all after a
            // failed load.
            if (!error)
            {
                GetMapRoot().AddComponent<Lanterio_SmartSpriteManager>().CollectAllSmartSprites();
            }
        }
    }
}
