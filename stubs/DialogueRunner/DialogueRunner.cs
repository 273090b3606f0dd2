// Stand-in for a dialogue runner component (Yarn.Unity's DialogueRunner has this shape), not that
// package: it shows no lines; a host finishes the running dialogue with Stop.
using UnityEngine;
using UnityEngine.Events;

namespace Yarn.Unity
{
    public class DialogueRunner : MonoBehaviour
    {
        public UnityEvent onDialogueComplete = new UnityEvent();
        public bool IsDialogueRunning { get; private set; }
        public string CurrentNodeName { get; private set; }

        public void StartDialogue(string startNode)
        {
            CurrentNodeName = startNode;
            IsDialogueRunning = true;
        }

        public void Stop()
        {
            if (!IsDialogueRunning) return;
            IsDialogueRunning = false;
            onDialogueComplete.Invoke();
        }
    }
}
