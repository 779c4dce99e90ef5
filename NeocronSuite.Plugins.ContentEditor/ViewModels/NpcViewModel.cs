using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    /// <summary>
    /// One row of the NPC editor: an NPC joined with its character (name) and the character's
    /// model setting (actor file).
    /// </summary>
    public class NpcViewModel : ViewModel<NpcViewModel>
    {
        public int Identifier { get; set; }
        public string Name { get; set; }
        public int Rank { get; set; }
        public int Health { get; set; }
        public bool IsActive { get; set; }
        public string ActorFileName { get; set; }
        public string AiScript { get; set; }
        public string DialogScript { get; set; }
        public float DamageMod { get; set; }
        public int FactionId { get; set; }
    }
}
