/*
 * Asset that holds a dialogue as an array of lines; a new asset starts with one placeholder line.
 */
using UnityEngine;
using _Project.Develop.Runtime.Gameplay.Dialogue;

namespace _Project.Develop.Runtime.Configs.Gameplay
{
    [CreateAssetMenu(fileName = "Dialogue", menuName = "Configs/Gameplay/Dialogue")]
    public sealed class DialogueDefinition : ScriptableObject
    {
        public DialogueLine[] Lines = { new DialogueLine("", "Текст реплики") };
    }
}
