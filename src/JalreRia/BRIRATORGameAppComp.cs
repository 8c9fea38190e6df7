/*
 * Unity behaviour that creates a BRIRATORGameApp in Start, initializes it and starts the game,
 * then forwards Update, LateUpdate and OnDestroy to it.
 */
using UnityEngine;

namespace JalreRia
{
    public class BRIRATORGameAppComp:MonoBehaviour
    {
        private BRIRATORGameApp briratorGameApp;
        private void Initialize()
        {
            briratorGameApp = new BRIRATORGameApp();
            briratorGameApp.Initialize();
            briratorGameApp.StartGame();
        }
        private void Start()
        {
            Initialize();
        }

        private void Update()
        {
            if(briratorGameApp!=null)
            briratorGameApp.Update();
        }
        private void LateUpdate()
        {
            if(briratorGameApp!=null)
            briratorGameApp.LateUpdate();
        }
        private void OnDestroy()
        {
            // Unity can call OnDestroy on an object whose Start never ran, leaving the field null.
            if(briratorGameApp!=null)
            briratorGameApp.Destroy();
        }
    }
}
