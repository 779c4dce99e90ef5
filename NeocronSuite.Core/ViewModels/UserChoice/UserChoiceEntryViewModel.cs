using System.IO;
using System.Windows.Media;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Core.ViewModels.UserChoice
{
    /// <summary>
    /// One choice; a profile entry keeps its editable description in its folder.
    /// </summary>
    public class UserChoiceEntryViewModel : ViewModel<UserChoiceEntryViewModel>
    {
        private const string DescriptionFile = "Description.txt";

        private string _description;

        public string Name { get; set; }

        public ImageSource Icon { get; set; }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                Notify("Description");
            }
        }

        /// <summary>
        /// The profile's folder; null for entries that are no profile.
        /// </summary>
        public string ProfilePath { get; set; }

        /// <summary>
        /// The object chosen with this entry.
        /// </summary>
        public object DataObject { get; set; }

        public void Load()
        {
            var file = Path.Combine(ProfilePath, DescriptionFile);
            Description = File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        public void Save()
        {
            if (ProfilePath != null && Directory.Exists(ProfilePath))
            {
                File.WriteAllText(Path.Combine(ProfilePath, DescriptionFile), Description ?? string.Empty);
            }
        }
    }
}
