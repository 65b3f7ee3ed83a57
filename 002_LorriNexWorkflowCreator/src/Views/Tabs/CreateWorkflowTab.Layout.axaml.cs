/*
 * Builds the workflow creation tab's whole visual tree in code: PopulateLayout gives the tab a new
 * CreateWorkflowViewModel as its DataContext, then fills a three-column grid with a settings
 * column, a person-entry column, and a right column holding the people list, ordering buttons,
 * message box and complete button. Small static factories give inputs transparent chrome and wrap
 * them in white rounded frames. Most bindings resolve against the view model, while three commands
 * resolve against the enclosing tab through FindTab. Controls that other code looks up by name are
 * registered in one NameScope, which is attached to the tab and completed as the last step.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using System;
using LorriNex.Core.APIModels;
using System.Linq;
using LorriNex.WorkflowCreator.Data.Entities;
using LorriNex.WorkflowCreator.Models;
using LorriNex.WorkflowCreator.ViewModels;

namespace LorriNex.WorkflowCreator.Views.Tabs;

public partial class CreateWorkflowTab : UserControl
{
    /// <summary>
    /// Builds the layout of the tab: workflow settings, person details and the list of people.
    /// </summary>
    internal static void PopulateLayout(CreateWorkflowTab tab)
    {
        // Collects the named controls while they are built. It only becomes searchable from the
        // tab once it is attached and completed at the end of this method, so every Register call
        // has to come before that point.
        var nameScope = new NameScope();
        // Bindings built below resolve against this fresh instance. Calling this twice on the same
        // tab loses the earlier state.
        tab.DataContext = new CreateWorkflowViewModel();

        // Columns are 200 px fixed, star, and 360 px fixed, so only the middle person column
        // absorbs window resizing. Rows are star, 48 px, star, and only the right column uses them
        // separately; the two left panels span all three rows.
        var grid = new Grid
        {
            Margin = new Thickness(16, 0, 0, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(200, GridUnitType.Pixel),
                new ColumnDefinition(),
                new ColumnDefinition(360, GridUnitType.Pixel)
            },
            RowDefinitions =
            {
                new RowDefinition(),
                new RowDefinition(48, GridUnitType.Pixel),
                new RowDefinition()
            }
        };
        // Because the grid replaces the tab's Content, anything the tab held before is discarded.
        tab.Content = grid;

        // Workflow settings
        var selectFileButton = CreateIconButton("folder-open-blue.png", double.NaN, "SelectFileTranslated");
        // The RelativeSource makes this command resolve against the nearest CreateWorkflowTab
        // ancestor rather than the view model, so the binding only takes effect once the button
        // sits inside the tab's tree.
        selectFileButton[!Button.CommandProperty] = new Binding("SelectFile") { RelativeSource = FindTab() };

        // No ItemsSource is bound here, so the box starts empty; registering its name is what lets
        // its items be supplied after a lookup through the tab.
        var priorityBox = StyleInput(new ComboBox { Name = "PriorityBox" });
        // Setting Name alone does not make a code-built control findable; the explicit Register
        // maps the name to this instance in the scope that the tab will own.
        nameScope.Register("PriorityBox", priorityBox);

        // The indexer initializer with the ! operator creates a binding on the property, with the
        // path resolved against the inherited DataContext.
        var useTemplateChk = new CheckBox { Name = "UseTemplateChk", [!ToggleButton.IsCheckedProperty] = new Binding("UseTemplate") };
        nameScope.Register("UseTemplateChk", useTemplateChk);

        // Inside the item template, the DataContext of each generated TextBlock is the
        // PrepperTemplateInformation item, so TemplateNameField is read from the template and not
        // from the view model.
        var templateBox = StyleInput(new ComboBox
        {
            Name = "TemplateBox",
            [!ItemsControl.ItemsSourceProperty] = new Binding("Templates"),
            ItemTemplate = new FuncDataTemplate<PrepperTemplateInformation>((_, _) =>
                new TextBlock { [!TextBlock.TextProperty] = new Binding("TemplateNameField") })
        });
        nameScope.Register("TemplateBox", templateBox);

        // Top-to-bottom order of the left column; each input sits in a 30 px white frame from
        // CreateFieldBorder.
        var settingsPanel = new StackPanel
        {
            Orientation = Orientation.Vertical,
            Spacing = 8,
            Margin = new Thickness(8),
            Children =
            {
                CreateButtonBorder(selectFileButton, VerticalAlignment.Stretch),
                CreateFieldBorder(StyleInput(new TextBox
                {
                    [!TextBox.TextProperty] = new Binding("WorkflowName"),
                    [!TextBox.WatermarkProperty] = new Binding("WorkflowNameTranslated")
                })),
                CreateLabel("ExpiryDateTranslated"),
                CreateCheckBoxField(
                    new CheckBox { [!ToggleButton.IsCheckedProperty] = new Binding("UseExpiryDate") },
                    new CalendarDatePicker
                    {
                        [!CalendarDatePicker.SelectedDateProperty] = new Binding("ExpiryDate"),
                        SelectedDateFormat = CalendarDatePickerFormat.Custom,
                        CustomDateFormatString = "yyyy-MM-dd",
                        Background = Brushes.Transparent,
                        BorderThickness = new Thickness(0),
                        Foreground = Brush.Parse("#666666")
                    },
                    new Thickness(4, 0, 4, 0)),
                CreateLabel("PriorityTranslated"),
                CreateFieldBorder(priorityBox),
                CreateCheckBoxField(
                    new CheckBox { [!ToggleButton.IsCheckedProperty] = new Binding("AutoRemind") },
                    CreateLabel("AutoRemindTranslated"),
                    new Thickness(4)),
                CreateCheckBoxField(
                    new CheckBox { [!ToggleButton.IsCheckedProperty] = new Binding("AutoSign") },
                    CreateLabel("AutoSignTranslated"),
                    new Thickness(4)),
                CreateCheckBoxField(useTemplateChk, CreateLabel("UseTemplateTranslated"), new Thickness(4)),
                CreateFieldBorder(templateBox)
            }
        };
        // RowSpan 3 lets this panel use the full height even though the right column is split into
        // three rows.
        Grid.SetRow(settingsPanel, 0);
        Grid.SetRowSpan(settingsPanel, 3);
        Grid.SetColumn(settingsPanel, 0);
        grid.Children.Add(settingsPanel);

        // Person details
        var firstNameBox = CreateAutoCompleteBox("FirstNameBox", "ReusableFirstName", "FirstNameTranslated");
        // Each of these three boxes is created and then registered under the same string that
        // CreateAutoCompleteBox assigned as its Name, keeping the Name and the scope key
        // identical.
        nameScope.Register("FirstNameBox", firstNameBox);
        var lastNameBox = CreateAutoCompleteBox("LastNameBox", "ReusableLastName", "LastNameTranslated");
        nameScope.Register("LastNameBox", lastNameBox);
        var emailBox = CreateAutoCompleteBox("EmailBox", "ReusableEmail", "EmailTranslated");
        nameScope.Register("EmailBox", emailBox);

        // As with PriorityBox, no items are set here, so its contents must be filled through a
        // lookup by name.
        var reusableActionBox = StyleInput(new ComboBox { Name = "ReusableActionBox" });
        nameScope.Register("ReusableActionBox", reusableActionBox);

        // double.NaN leaves the icon width unset, so the image sizes itself from its 16 px height.
        var addPersonButton = CreateIconButton("pen-fancy.png", double.NaN, "AddPersonTranslated");
        addPersonButton[!Button.CommandProperty] = new Binding("AddPerson");
        // The button stays disabled while FileLoaded is false, whatever the AddPerson command
        // would allow.
        addPersonButton[!InputElement.IsEnabledProperty] = new Binding("FileLoaded");

        // Person fields, all bound to view-model properties; the add button is pushed to the
        // bottom of its border.
        var personPanel = new StackPanel
        {
            Orientation = Orientation.Vertical,
            Spacing = 8,
            Margin = new Thickness(8),
            Children =
            {
                new TextBlock { [!TextBlock.TextProperty] = new Binding("PersonDetailsTranslated"), FontSize = 20 },
                CreateFieldBorder(firstNameBox),
                CreateFieldBorder(lastNameBox),
                CreateFieldBorder(emailBox),
                CreateFieldBorder(StyleInput(new TextBox
                {
                    [!TextBox.TextProperty] = new Binding("ReusableCellNumber"),
                    [!TextBox.WatermarkProperty] = new Binding("CellNumberTranslated")
                })),
                CreateFieldBorder(StyleInput(new TextBox
                {
                    [!TextBox.TextProperty] = new Binding("ReusableTagName"),
                    [!TextBox.WatermarkProperty] = new Binding("TagNameTranslated")
                })),
                CreateFieldBorder(reusableActionBox),
                CreateCheckBoxField(
                    new CheckBox { [!ToggleButton.IsCheckedProperty] = new Binding("ReusableProxyAllowed") },
                    CreateLabel("ProxyAllowedTranslated"),
                    new Thickness(4)),
                CreateButtonBorder(addPersonButton, VerticalAlignment.Bottom)
            }
        };
        // Like the settings panel, this spans all three rows in the star-sized middle column.
        Grid.SetRow(personPanel, 0);
        Grid.SetRowSpan(personPanel, 3);
        Grid.SetColumn(personPanel, 1);
        grid.Children.Add(personPanel);

        // People list
        var peopleList = new ListBox
        {
            Name = "PeopleList",
            Background = Brushes.Transparent,
            [!ItemsControl.ItemsSourceProperty] = new Binding("People"),
            [!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedPerson"),
            Foreground = Brush.Parse("#666666"),
            BorderThickness = new Thickness(0),
            ItemTemplate = new FuncDataTemplate<Person>((_, _) => new StackPanel
            {
                Margin = new Thickness(4),
                Children =
                {
                    new TextBlock { [!TextBlock.TextProperty] = new Binding("FullName"), FontWeight = FontWeight.Bold },
                    new TextBlock { [!TextBlock.TextProperty] = new Binding("EmailField") },
                    new TextBlock { [!TextBlock.TextProperty] = new Binding("ActionField") { Converter = new FuncValueConverter<int, string>(action => ((ApiEnums.ActionRequired)action).ToString()) } }
                }
            })
        };
        // The SelectedItem binding uses the property's default mode, so choosing a row writes back
        // to SelectedPerson. ActionField is an int converted to an ApiEnums.ActionRequired member
        // name; an int with no matching member prints as its digits.
        nameScope.Register("PeopleList", peopleList);

        // Replaces the default ListBoxItem template with a rounded Border around a
        // ContentPresenter. The TemplateBindings carry the item's content, item template and
        // padding into the presenter. The presenter is registered in the template's own scope
        // under PART_ContentPresenter, which is separate from the tab's scope.
        peopleList.Styles.Add(new Style(x => x.OfType<ListBoxItem>())
        {
            Setters =
            {
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                new Setter(TemplatedControl.BorderBrushProperty, Brushes.Transparent),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(2, 1, 2, 1)),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ListBoxItem>((_, scope) => new Border
                {
                    CornerRadius = new CornerRadius(4),
                    BorderThickness = new Thickness(1),
                    Margin = new Thickness(0, 1, 0, 1),
                    Child = new ContentPresenter
                    {
                        Name = "PART_ContentPresenter",
                        [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                        [!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty),
                        [!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty)
                    }.RegisterInNameScope(scope)
                }))
            }
        });
        // This Border is the one from the replacement template above, so these styles colour each
        // row's frame. The base style is the only one that also sets BorderBrush, so the frame
        // outline stays white in every state.
        var itemBorderStyle = CreateItemBorderStyle(x => x.OfType<ListBoxItem>().Descendant().OfType<Border>(), "#FFFFFF");
        // Adds a second setter to the base style, which CreateItemBorderStyle builds with only a
        // background.
        itemBorderStyle.Setters.Add(new Setter(Border.BorderBrushProperty, Brush.Parse("#FFFFFF")));
        peopleList.Styles.Add(itemBorderStyle);
        // Later styles in the same collection win when several match. For a selected row under the
        // pointer, the matches are base #FFFFFF, pointerover #EAEAEA, selected #EEEEEE and
        // selected:pointerover #EAEAEA, so it shows #EAEAEA. A selected, focused row that is not
        // hovered ends on #EEEEEE.
        peopleList.Styles.Add(CreateItemBorderStyle(x => x.OfType<ListBoxItem>().Class(":pointerover").Descendant().OfType<Border>(), "#EAEAEA"));
        peopleList.Styles.Add(CreateItemBorderStyle(x => x.OfType<ListBoxItem>().Class(":selected").Descendant().OfType<Border>(), "#EEEEEE"));
        peopleList.Styles.Add(CreateItemBorderStyle(x => x.OfType<ListBoxItem>().Class(":selected").Class(":focus").Descendant().OfType<Border>(), "#EEEEEE"));
        peopleList.Styles.Add(CreateItemBorderStyle(x => x.OfType<ListBoxItem>().Class(":selected").Class(":pointerover").Descendant().OfType<Border>(), "#EAEAEA"));
        peopleList.Styles.Add(CreateItemBorderStyle(x => x.OfType<ListBoxItem>().Class(":selected").Class(":focus").Class(":pointerover").Descendant().OfType<Border>(), "#EAEAEA"));

        // The grey background with 4 px padding shows as a frame around the transparent list.
        var peopleBorder = new Border
        {
            Background = Brush.Parse("#999999"),
            CornerRadius = new CornerRadius(4),
            Padding = new Thickness(4),
            Margin = new Thickness(0, 8, 0, 8),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            Child = peopleList
        };
        // Unlike the left panels, this occupies only the first star row of the right column.
        Grid.SetRow(peopleBorder, 0);
        Grid.SetColumn(peopleBorder, 2);
        grid.Children.Add(peopleBorder);

        // Ordering buttons
        var movePersonUpButton = CreateIconButton("caret-up-dark.png", 24, null);
        // The up and down commands bind to the view model, while RemovePerson below resolves on
        // the tab through FindTab.
        movePersonUpButton[!Button.CommandProperty] = new Binding("MovePersonUp");
        var movePersonDownButton = CreateIconButton("caret-down-dark.png", 24, null);
        movePersonDownButton[!Button.CommandProperty] = new Binding("MovePersonDown");
        // Up and down pass a null label and get icon-only buttons with 24 px wide carets; this one
        // also gets a text label.
        var removePersonButton = CreateIconButton("minus.png", 16, "RemovePersonTranslated");
        removePersonButton[!Button.CommandProperty] = new Binding("RemovePerson") { RelativeSource = FindTab() };

        var orderPanel = new StackPanel
        {
            Spacing = 12,
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            Children =
            {
                CreateButtonBorder(movePersonUpButton, VerticalAlignment.Bottom),
                CreateButtonBorder(movePersonDownButton, VerticalAlignment.Bottom),
                CreateButtonBorder(removePersonButton, VerticalAlignment.Bottom)
            }
        };
        // Sits in the fixed 48 px middle row between the list and the message area.
        Grid.SetRow(orderPanel, 1);
        Grid.SetColumn(orderPanel, 2);
        grid.Children.Add(orderPanel);

        // Workflow message
        var messageBox = StyleInput(new TextBox
        {
            [!TextBox.TextProperty] = new Binding("WorkflowMessage"),
            [!TextBox.WatermarkProperty] = new Binding("WorkflowMessageTranslated")
        });
        // Stretch together with AcceptsReturn lets the text box fill the taller frame and take
        // multi-line text, since Enter inserts a newline.
        messageBox.VerticalAlignment = VerticalAlignment.Stretch;
        messageBox.AcceptsReturn = true;

        // The factory fixes Height at 30, so these two lines override it afterwards to 150 and pin
        // the frame to the top of the cell.
        var messageBorder = CreateFieldBorder(messageBox);
        messageBorder.Height = 150;
        messageBorder.VerticalAlignment = VerticalAlignment.Top;
        // The message frame and the complete button share row 2 of column 2. They are kept apart
        // by alignment, top versus bottom, so they overlap only if that row is shorter than 150 px
        // plus the button height.
        Grid.SetRow(messageBorder, 2);
        Grid.SetColumn(messageBorder, 2);
        grid.Children.Add(messageBorder);

        // Complete button
        var completeButton = CreateIconButton("check-circle.png", double.NaN, "CompleteWorkflowTranslated");
        // As with AddPerson, this stays disabled until the view model reports FileLoaded.
        completeButton[!InputElement.IsEnabledProperty] = new Binding("FileLoaded");
        completeButton[!Button.CommandProperty] = new Binding("CompleteWorkflow") { RelativeSource = FindTab() };

        var completeBorder = CreateButtonBorder(completeButton, VerticalAlignment.Bottom);
        Grid.SetColumn(completeBorder, 2);
        Grid.SetRow(completeBorder, 2);
        grid.Children.Add(completeBorder);

        // Attaching the scope makes the registered names resolvable from the tab. Complete then
        // closes the scope to further registrations.
        NameScope.SetNameScope(tab, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Returns a new RelativeSource on each call. FindAncestor walks up from the bound control to
    /// the first CreateWorkflowTab.
    /// </summary>
    private static RelativeSource FindTab()
    {
        return new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(CreateWorkflowTab) };
    }

    private static Bitmap LoadIcon(string fileName)
    {
        // Loads a new Bitmap from the embedded Assets/Icons/Solid folder on every call; nothing is
        // cached between buttons.
        return new Bitmap(AssetLoader.Open(new Uri("avares://LorriNex.WorkflowCreator/Assets/Icons/Solid/" + fileName)));
    }

    /// <summary>
    /// Returns the same control it received, so it can wrap a constructor inline inside collection
    /// initializers. Clearing background and border leaves the surrounding frame as the only
    /// visible outline.
    /// </summary>
    private static T StyleInput<T>(T control) where T : TemplatedControl
    {
        control.Background = Brushes.Transparent;
        control.Foreground = Brush.Parse("#666666");
        control.FontSize = 12;
        control.BorderBrush = Brushes.Transparent;
        control.BorderThickness = new Thickness(0);
        return control;
    }

    private static AutoCompleteBox CreateAutoCompleteBox(string name, string textBinding, string watermarkBinding)
    {
        // Name, text and watermark are all set from the arguments; the caller still has to
        // register the name in the scope.
        return StyleInput(new AutoCompleteBox
        {
            Name = name,
            [!AutoCompleteBox.TextProperty] = new Binding(textBinding),
            [!AutoCompleteBox.WatermarkProperty] = new Binding(watermarkBinding)
        });
    }

    /// <summary>
    /// Text comes from a binding path on the DataContext, used here for the translated captions.
    /// </summary>
    private static TextBlock CreateLabel(string textBinding)
    {
        return new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding(textBinding),
            Foreground = Brush.Parse("#666666"),
            FontSize = 12
        };
    }

    /// <summary>
    /// Height 30 is fixed. Callers needing a different height, such as the message frame, change it
    /// on the returned Border.
    /// </summary>
    private static Border CreateFieldBorder(Control child)
    {
        return new Border
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Height = 30,
            CornerRadius = new CornerRadius(4),
            Background = Brush.Parse("#FFFFFF"),
            BorderBrush = Brush.Parse("#999999"),
            BorderThickness = new Thickness(1),
            Child = child
        };
    }

    /// <summary>
    /// Inside the 30 px frame, 1 px borders leave 28 px. With margin 4 on all sides that leaves 20
    /// px, matching the 20 px checkbox border, while the date picker's 4,0,4,0 margin keeps all 28
    /// px.
    /// </summary>
    private static Border CreateCheckBoxField(CheckBox checkBox, Control second, Thickness margin)
    {
        checkBox.Background = Brushes.Transparent;
        checkBox.BorderThickness = new Thickness(0);
        checkBox.Foreground = Brush.Parse("#666666");

        return CreateFieldBorder(new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            Margin = margin,
            Children =
            {
                new Border
                {
                    // Left alignment keeps the small checkbox frame from stretching across the
                    // row.
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Height = 20,
                    CornerRadius = new CornerRadius(4),
                    Background = Brush.Parse("#FAFAFA"),
                    BorderBrush = Brush.Parse("#999999"),
                    BorderThickness = new Thickness(1),
                    Child = checkBox
                },
                second
            }
        });
    }

    /// <summary>
    /// An iconWidth of double.NaN means auto width. A null textBinding produces an icon-only
    /// button.
    /// </summary>
    private static Button CreateIconButton(string iconFile, double iconWidth, string textBinding)
    {
        var content = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Children =
            {
                new Image { Source = LoadIcon(iconFile), Height = 16, Width = iconWidth }
            }
        };
        // The label is added only when a binding path is given, so icon-only buttons have no empty
        // TextBlock taking margin space.
        if (textBinding != null)
        {
            // OneWay because the label only displays the translated text and never writes it back.
            content.Children.Add(new TextBlock
            {
                Margin = new Thickness(8, 0, 8, 0),
                VerticalAlignment = VerticalAlignment.Top,
                [!TextBlock.TextProperty] = new Binding(textBinding, BindingMode.OneWay)
            });
        }

        // The transparent background and border let the white frame from CreateButtonBorder
        // provide the visible chrome.
        return new Button
        {
            VerticalAlignment = VerticalAlignment.Top,
            Background = Brushes.Transparent,
            BorderBrush = Brushes.Transparent,
            Content = content
        };
    }

    /// <summary>
    /// The frame's vertical alignment is supplied by the caller; Bottom places buttons at the foot
    /// of their cell or panel.
    /// </summary>
    private static Border CreateButtonBorder(Button button, VerticalAlignment verticalAlignment)
    {
        return new Border
        {
            Background = Brush.Parse("#FFFFFF"),
            CornerRadius = new CornerRadius(4),
            BorderThickness = new Thickness(1),
            BorderBrush = Brush.Parse("#999999"),
            VerticalAlignment = verticalAlignment,
            Child = button
        };
    }

    /// <summary>
    /// Builds a style with a single background setter for whatever elements the selector picks. The
    /// colour string goes through Brush.Parse, so it must be a parseable colour.
    /// </summary>
    private static Style CreateItemBorderStyle(Func<Selector, Selector> selector, string background)
    {
        return new Style(selector)
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, Brush.Parse(background))
            }
        };
    }
}
