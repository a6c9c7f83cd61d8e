/*
 * Models one input channel as an InputType plus a multicast float delegate, and Raise passes the
 * value to every subscriber.
 */
using System;

namespace Brarorix.Concept.Round.Input 
{
    public class Input
    {
        public InputType Type;
        private Action<float> actions;
        
        public Input(InputType type)
        {
            Type = type;
        }

        public void Raise(float value)
        {
            if (actions != null)
            {
                actions(value);
            }
        }

        public void Subscribe(Action<float> action)
        {
            actions += action;
        }

        public void Unsubscribe(Action<float> action)
        {
            // Removing a delegate that was never subscribed leaves the invocation list unchanged.
            if (action != null && actions != null)
            {
                actions -= action;
            }
        }
    }
}
