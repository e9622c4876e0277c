/*
 * Saves and restores the render layers of a transform hierarchy. CollectLayersInfo records the
 * layer of every object under a root, SetLayerReqursive with a layer id moves the whole tree to
 * one layer, and the LayersInfo overload puts back what was recorded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Maps each transform in a hierarchy to the layer it had when collected.
    /// </summary>
    public class LayersInfo : Dictionary<Transform, int>
    {
    }

    public class Layers
    {
        public static void CollectLayersInfo(Transform obj, LayersInfo layersInfo)
        {
            // An existing entry for the same transform is overwritten, so collecting twice keeps
            // the newer layer.
            layersInfo[obj] = obj.gameObject.layer;

            // Recursive call for all child objects
            foreach (Transform child in obj)
            {
                CollectLayersInfo(child, layersInfo);
            }
        }

        public static void SetLayerReqursive(Transform obj, int iLayerId)
        {
            obj.gameObject.layer = iLayerId;
            // Recursive call for all child objects
            foreach (Transform child in obj)
            {
                SetLayerReqursive(child, iLayerId);
            }
        }

        /// <summary>
        /// Every transform in the tree must have been collected beforehand, because the dictionary
        /// indexer throws for a child added after collection.
        /// </summary>
        public static void SetLayerReqursive(Transform obj, LayersInfo layersInfo)
        {
            obj.gameObject.layer = layersInfo[obj];

            // Recursive call for all child objects
            foreach (Transform child in obj)
            {
                SetLayerReqursive(child, layersInfo);
            }
        }
    }
}
