/*
 * Stores story monologues as entries looked up by id, each with text lines and optional voice
 * clips. It also holds a list of ambient monologue strings with bounds for the interval between
 * them, and the subtitle reading speed. GetSubtitleDuration turns a line of text into seconds on
 * screen, and TryGet finds an entry by id.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace _Project.Develop.Runtime.Configs.Gameplay
{
    [Serializable]
    public struct MonologueLine
    {
        [TextArea(2, 5)] public string Text;

        [Tooltip("Запись голоса. Пока пусто — показываются только субтитры")]
        public AudioClip Voice;
    }

    [Serializable]
    public struct MonologueEntry
    {
        public string Id;

        [Tooltip("Проигрывать голос без субтитров")]
        public bool HideSubtitles;

        [Tooltip("Закрывать страницы этой сюжетной реплики только нажатием E")]
        public bool WaitForConfirm;

        public MonologueLine[] Lines;
    }

    [CreateAssetMenu(menuName = "Configs/Gameplay/Story",
        fileName = "StoryConfig")]
    public sealed class StoryConfig : ScriptableObject
    {
        public MonologueEntry[] Monologues = Array.Empty<MonologueEntry>();

        [Tooltip("Монологи о семье и работе, идут по порядку во время пути")]
        public string[] AmbientMonologues = Array.Empty<string>();
        [Min(1f)] public float AmbientIntervalMin = 40f;
        [Min(1f)] public float AmbientIntervalMax = 70f;

        [Header("Время чтения субтитров")]
        [Min(1f)]
        [Tooltip("Скорость чтения автоматических страниц субтитров")]
        public float WordsPerMinute = 210f;
        [Min(0f)]
        [Tooltip("Дополнительное время, чтобы заметить субтитры и переключить внимание")]
        public float ReadingLeadInSeconds = 0.75f;
        [Min(0.1f)] public float MinimumLineSeconds = 2.5f;

        public float GetSubtitleDuration(string text)
        {
            // Rich-text tags are replaced with spaces rather than removed, so the words on either
            // side of a tag stay separate. Null text counts as empty and yields
            // MinimumLineSeconds.
            string plainText = Regex.Replace(text ?? "", "<[^>]*>", " ");
            // A word is a run of letters or digits, optionally joined by hyphens or apostrophes,
            // so "well-known" counts as one word.
            int wordCount = Regex.Matches(plainText, @"[\p{L}\p{N}]+(?:[-’'][\p{L}\p{N}]+)*").Count;
            // With the defaults, 21 words take 0.75 + 21 × 60 / 210 = 6.75 seconds, while 3 words
            // give about 1.61 seconds and are raised to 2.5.
            return Mathf.Max(MinimumLineSeconds,
                Mathf.Max(0f, ReadingLeadInSeconds) + wordCount * 60f / Mathf.Max(1f, WordsPerMinute));
        }

        public bool TryGet(string id, out MonologueEntry entry)
        {
            // Scans the entries in order and returns the first whose Id matches exactly. If none
            // matches, entry is set to default and the method returns false.
            foreach (MonologueEntry candidate in Monologues)
            {
                if (candidate.Id == id)
                {
                    entry = candidate;
                    return true;
                }
            }

            entry = default;
            return false;
        }
    }
}
