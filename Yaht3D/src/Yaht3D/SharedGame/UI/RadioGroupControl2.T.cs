/*
 * Builds a segmented radio group over any layout panel. Each added button carries its value of
 * type T as the attached property "Value". Its background is chosen by position (first, last or
 * middle) and by whether it is selected, and it also gets an opacity and a normal colour. Clicks
 * and the SelectedValue setter both go through SelectButton, which redraws every button through
 * Refresh and then raises SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoGame.Extended.Gui;
using MonoGame.Extended.Gui.Controls;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class RadioGroupControl2<T> : RadioGroupControl2
    {
        /// <summary>
        /// The panel passed to the constructor is both the group's Content and the only store of
        /// buttons. Lookups and Refresh walk its Items.
        /// </summary>
        private LayoutPanel _layoutPanel;
        private ButtonControl _selectedButton;
        /// <summary>
        /// Set by the first AddRadioButton call and never changed afterwards, so the first-added
        /// button always gets the left textures.
        /// </summary>
        private ButtonControl _firstButton;
        private ButtonControl _lastButton;

        public float SelectedContentOpacity { get; set; } = 1;
        public float UnselectedContentOpacity { get; set; } = 1;

        public const string ValueProperty = "Value";

        public event EventHandler SelectionChanged;
        public event EventHandler ButtonClicked;

        public RadioGroupControl2(LayoutPanel layoutPanel)
        {
            _layoutPanel = layoutPanel;
            Content = _layoutPanel;
        }

        /// <summary>
        /// Textures are read only when a button is updated. Set them before adding buttons, or call
        /// Refresh afterwards, or existing buttons keep old or null regions.
        /// </summary>
        public TextureRegion2D LeftSelectedTexture { get; set; }
        public TextureRegion2D LeftUnselectedTexture { get; set; }

        public TextureRegion2D MiddleSelectedTexture { get; set; }
        public TextureRegion2D MiddleUnselectedTexture { get; set; }

        public TextureRegion2D RightSelectedTexture { get; set; }
        public TextureRegion2D RightUnselectedTexture { get; set; }

        public T SelectedValue
        {
            // With nothing selected this yields default(T), for example 0 for int, which cannot be
            // told apart from a button whose value is 0.
            get => (T)(_selectedButton?.GetAttachedProperty(ValueProperty) ?? default(T));
            set
            {
                // Picks the first panel item whose Value equals the given value under the default
                // comparer. If no button matches, the call is silently ignored and the current
                // selection stays.
                var button = _layoutPanel.Items.FirstOrDefault(i => EqualityComparer<T>.Default.Equals((T)i.GetAttachedProperty(ValueProperty), value)) as ButtonControl;
                if (button != null)
                {
                    SelectButton(button);
                }
            }
        }

        /// <summary>
        /// Each new button becomes the right end, and the former last button is re-textured.
        /// Example with A, B, C: after A, A is left; after B, A stays left because the first check
        /// wins and B is right; after C, B becomes middle and C right. A group with a single button
        /// shows the left texture.
        /// </summary>
        public void AddRadioButton(ButtonControl radioButton, T value)
        {
            if (_firstButton == null)
            {
                _firstButton = radioButton;
            }
            radioButton.SetAttachedProperty(ValueProperty, value);
            radioButton.Clicked += OnRadioButtonClicked;
            radioButton.HorizontalAlignment = HorizontalAlignment.Stretch;
            _layoutPanel.Items.Add(radioButton);

            var oldLastButton = _lastButton;
            _lastButton = radioButton;

            if (oldLastButton != null)
            {
                UpdateRadioButton(oldLastButton);
            }
            
            UpdateRadioButton(_lastButton);
        }

        private void OnRadioButtonClicked(object sender, EventArgs e)
        {
            // ButtonClicked fires only when a different button is clicked. It fires before the
            // selection changes, so handlers still see the old SelectedValue.
            if (sender != _selectedButton)
            {
                ButtonClicked?.Invoke(this, EventArgs.Empty);
            }
            SelectButton((ButtonControl) sender);
        }

        private void SelectButton(ButtonControl buttonToSelect)
        {
            // Re-selecting the current button does nothing, so SelectionChanged fires only on a
            // real change.
            if (_selectedButton != buttonToSelect)
            {
                _selectedButton = buttonToSelect;
                // Refresh runs before the event so handlers see the updated visuals and
                // SelectedValue.
                Refresh();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void UpdateRadioButton(ButtonControl button)
        {
            if (button != null)
            {
                if (button == _firstButton)
                {
                    ApplyTextureToButton(button, LeftUnselectedTexture, LeftSelectedTexture);
                } 
                else if (button == _lastButton)
                {
                    ApplyTextureToButton(button, RightUnselectedTexture, RightSelectedTexture);    
                } 
                else
                {
                    ApplyTextureToButton(button, MiddleUnselectedTexture, MiddleSelectedTexture);
                }

                ApplyOpacityToButton(button);
                ApplyColorToButton(button);
            }
        }

        private void ApplyTextureToButton(ButtonControl radioButton, TextureRegion2D unselectedTexture, TextureRegion2D selectedTexture)
        {
            radioButton.BackgroundRegion = radioButton == _selectedButton ? selectedTexture : unselectedTexture;
        }

        private void ApplyOpacityToButton(ButtonControl radioButton)
        {
            radioButton.Opacity = radioButton == _selectedButton ? SelectedContentOpacity : UnselectedContentOpacity;
        }

        private void ApplyColorToButton(ButtonControl radioButton)
        {
            radioButton.NormalColor = radioButton == _selectedButton ? SelectedColor : UnSelectedColor;
        }

        public override Type GetAttachedPropertyType(string propertyName)
        {
            // Reports T as the type of the "Value" attached property, compared without regard to
            // case. Other names defer to the base.
            if (string.Equals(ValueProperty, propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return typeof(T);
            }
            return base.GetAttachedPropertyType(propertyName);
        }

        public override void Refresh()
        {
            foreach (var control in _layoutPanel.Items)
            {
                // Items that are not buttons become null here, and UpdateRadioButton skips them.
                var button = control as ButtonControl;
                UpdateRadioButton(button);
            }
        }
    }
}
