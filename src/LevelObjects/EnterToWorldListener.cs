/*
 * Once its scene starts, tells the game that world loading has finished and then destroys its own
 * game object immediately.
 */
using UnityEngine;
using EntryPoint;
using LevelObjects;
using Core;
using Core.WorldItems;
using Core.UI;
using MMO.Common;

namespace LevelObjects
{
    public class EnterToWorldListener : MonoBehaviour
    {
        public EnterToWorldListener()
        {
        }

        void Start()
        {
            Core.Game.Instance.OnLoadingWorldComplite();
            AppEntry.DestroyGameObject(this.gameObject, 0f);
        }
    }
}
