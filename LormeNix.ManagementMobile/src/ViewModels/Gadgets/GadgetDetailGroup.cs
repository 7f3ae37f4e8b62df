/*
 * A collapsible group of detail rows, where the collection holds only the rows on show and a
 * private list keeps them while the group is collapsed. Groups start collapsed, so rows from the
 * constructor or AddRange wait in the hidden list until Expanded turns true, which moves them into
 * the collection. The key string is turned once into an indented, formatted title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.ViewModels.Gadgets
{
    public class GadgetDetailGroup : ObservableCollection<GadgetRowProperties>, INotifyPropertyChanged
    {
        /// <summary>
        /// Joins the group-by values into Keys; the title splits on the same string.
        /// </summary>
        internal static readonly string KEY_SEPARATOR = ";;;";
        private bool _expanded;
        private List<GadgetRowProperties> _hidden = new List<GadgetRowProperties>();

        public GadgetDetailGroup(string groupKeys, IEnumerable<GadgetRowProperties> groupValues)
        {
            Keys = groupKeys;
            CreateFormattedTitle();
    
            AddRange(groupValues);
        }

        public string Keys { get; } = string.Empty;

        public FormattedString FormattedTitle { get; private set; }

        public bool Expanded
        {
            get => _expanded;
            set
            {
                // Toggling and the Icon notification happen only on a real change, since
                // SetProperty returns false for an equal value.
                if (SetProperty(ref _expanded, value, nameof(Expanded)))
                {
                    ToggleChildrenVisibility();
                    OnPropertyChanged(nameof(Icon));
                }
            }
        }

        public string Icon => Expanded ? "expand_more_black_48.png" : "expand_less_black_48.png";

        /// <summary>
        /// Same equal-value check as the view models' helper, but with no changing event;
        /// notification goes through the collection's own PropertyChanged.
        /// </summary>
        protected bool SetProperty<U>(ref U backingStore, U value,string propertyName,Action onChanged = null)
        {
            if (EqualityComparer<U>.Default.Equals(backingStore, value))
            {
                return false;
            }
            backingStore = value;

            onChanged?.Invoke();
            OnPropertyChanged(propertyName);

            return true;
        }

        public void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only rows added while expanded get Parent set to this group; hidden rows get it when a
        /// later expand passes them through here.
        /// </summary>
        public void AddRange(IEnumerable<GadgetRowProperties> groupValues)
        {
            if (Expanded)
            {
                foreach (var value in groupValues)
                {
                    value.Parent = this;
                    Add(value);
                }
            }
            else
            {
                _hidden.AddRange(groupValues);
            }
        }

        /// <summary>
        /// Returns a copy of whichever store holds the rows, so callers can keep it while the group
        /// toggles.
        /// </summary>
        public IEnumerable<GadgetRowProperties> GetChildren()
        {
            return Expanded ?
                new List<GadgetRowProperties>(this) :
                _hidden.ToArray();
        }

        private void ToggleChildrenVisibility()
        {
            if (Expanded)
            {
                // Expanded is already true here because SetProperty stores before calling back, so
                // AddRange moves the hidden rows in. Clearing must come after, since AddRange is
                // still reading the list.
                AddRange(_hidden);
                _hidden.Clear();
            }
            else
            {
                _hidden = new List<GadgetRowProperties>();
                _hidden.AddRange(this);
                ClearItems();
            }
        }

        private void CreateFormattedTitle()
        {
            FormattedTitle = new FormattedString();

            if (!string.IsNullOrWhiteSpace(Keys))
            {
                string[] keyParts = Keys.Split(new[] {
                    KEY_SEPARATOR
                }, System.StringSplitOptions.None);
                // The loop index sets the indent, so a blank part is skipped but still pushes
                // later parts deeper. Keys North;;;Pump;;;B gives North in bold at size 20, then
                // Pump and B at size 15 on new lines indented by three and six spaces.
                for (int index = 0; index < keyParts.Length; index++)
                {
                    string part = keyParts[index];
                    if (!string.IsNullOrWhiteSpace(part))
                    {
                        part = GetFormatedText(part);

                        double fontSize;
                        FontAttributes fontAttribute;
                        if (index == 0)
                        {
                            fontSize = 20;
                            fontAttribute = FontAttributes.Bold;
                        }
                        else
                        {
                            fontSize = 15;
                            fontAttribute = FontAttributes.None;

                            string stringShift = string.Empty;
                            for (int stringShiftLoopCounter = index; stringShiftLoopCounter > 0; stringShiftLoopCounter--)
                            {
                                stringShift += "   ";
                            }

                            part = System.Environment.NewLine + stringShift + part;
                        }

                        FormattedTitle.Spans.Add(new Span
                        {
                            Text = part,
                            ForegroundColor = Color.Black,
                            FontSize = fontSize,
                            FontAttributes = fontAttribute,
                        });
                    }
                }
            }
        }

        private string GetFormatedText(string text)
        {
            // Any part that DateTime.TryParse accepts under the current culture is shown in the
            // app's date display format.
            if (System.DateTime.TryParse(text, out var dateValue))
            {
                return GadgetPropViewModel.GetDisplayDateTime(dateValue);
            }

            return text;
        }
    }
}
