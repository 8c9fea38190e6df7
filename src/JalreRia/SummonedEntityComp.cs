/*
 * Declares a game component that has only an empty parameterless constructor and no behavior of
 * its own.
 */
using UnityEngine;
using System;
using GameData;
using System.Net.Mail;
using DG.Tweening;
using cs;
using Debug = Framework.Debug;
using Random = System.Random;

namespace JalreRia 
{
    class SummonedEntityComp : GameComponent
    {
        public SummonedEntityComp()
        {
        }
    }
}
