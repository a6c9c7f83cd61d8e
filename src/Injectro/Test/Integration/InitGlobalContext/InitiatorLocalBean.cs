/*
 * An empty MonoBehaviour bean whose only role is to be injected as a dependency.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
    public class InitiatorLocalBean : MonoBehaviour, IInitiatorLocalBean
    {
        
    }
}
