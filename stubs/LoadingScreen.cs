// Stand-in for the Welnolia loading screen package: shows a loading screen for a second of game time, then goes on.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace WelnoliaLoadingScreen
{
    public class LoadingScreen : MonoBehaviour
    {
        static LoadingScreen instance;

        public static LoadingScreen Instance
        {
            get
            {
                if (instance == null || !Engine.Objects.Contains(instance.gameObject))
                {
                    instance = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        public void LoadFake(Action done) { StartCoroutine(Show(done)); }

        IEnumerator Show(Action done)
        {
            Debug.Log("Loading screen shown");
            yield return new WaitForSeconds(1);
            Debug.Log("Loading screen closed");
            done();
        }
    }
}
