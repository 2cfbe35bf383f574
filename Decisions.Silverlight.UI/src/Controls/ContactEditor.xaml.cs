/*
 * Edits the addresses, phones, email addresses and instant messenger accounts linked to one
 * ReferenceID. Assigning ReferenceID, or the Loaded event when the value was not set through the
 * property setter, starts worker-thread reads from the four service clients. The results are
 * copied into in-memory lists on the dispatcher and shown by re-assigning each ListBox's
 * ItemsSource. New entries come from the inline forms or from an "Advanced" popup whose edited
 * object is fetched back through editorId; both paths add the entry to the local list right away
 * and send the save in the background. Notification bus events reload the matching list, and
 * clicking an item builds a context menu from the actions the folder service returns for that
 * entity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.LocalServices;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Organization;
using TorveNor.SL;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Folder;

namespace Decisions.Silverlight.UI.Controls
{
    public partial class ContactEditor : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Registered with no metadata, so the default is null and there is no change callback. A
        /// value set through binding or XAML goes straight to SetValue and skips the CLR setter
        /// below, which is where loading starts.
        /// </summary>
        public static readonly DependencyProperty ReferenceIDProperty = DependencyProperty.Register("ReferenceID", typeof(string), typeof(ContactEditor), null);
        /// <summary>
        /// Also registered without metadata, so it starts as false. Changes made directly on the
        /// dependency property do not raise this class's PropertyChanged event.
        /// </summary>
        public static readonly DependencyProperty IsReadonlyProperty = DependencyProperty.Register("IsReadonly", typeof(bool), typeof(ContactEditor), null);

        /// <summary>
        /// There is one client per detail kind, created with the editor. Each is called only from
        /// delegates started by SilverDispatcher.StartThread, for list reads, adds and
        /// single-entity lookups.
        /// </summary>
        private AddressServiceClient addressServiceClient = new AddressServiceClient();
        private PhoneServiceClient phoneServiceClient = new PhoneServiceClient();
        private EmailAddressServiceClient emailServiceClient = new EmailAddressServiceClient();
        private InstantMessengerServiceClient imServiceClient = new InstantMessengerServiceClient();

        /// <summary>
        /// Used by the "Advanced" popups. It creates an edit context around a new blank item, and
        /// later GetEditedObject returns what the user entered, keyed by the registered editor id.
        /// </summary>
        private TorveNor.Design.Form.FormEditServiceClient formEditService = new TorveNor.Design.Form.FormEditServiceClient();

        /// <summary>
        /// In-memory copies of what each ListBox shows. Loads replace their contents, adds append
        /// to them, and the Refresh methods re-bind them. They are changed only in UI event
        /// handlers or inside dispatcher Send callbacks.
        /// </summary>
        private List<AddressForContactEditor> addressesList = new List<AddressForContactEditor>();
        private List<PhoneForContactEditor> phoneDetailsList = new List<PhoneForContactEditor>();
        private List<EmailForContactEditor> emailDetailsList = new List<EmailForContactEditor>();
        private List<InstantMessengerForContactEditor> imDetailsList = new List<InstantMessengerForContactEditor>();

        /// <summary>
        /// Each name has two roles: it is the notification bus channel subscribed to in
        /// AddEventListeners, and the name reset and registered with ClientEventsHandler in
        /// RegisterClientEvents.
        /// </summary>
        internal const string ADDRESS_CHANGED_EVENT_BUS = "AddressChangedEvent";
        internal const string PHONE_CHANGED_EVENT_BUS = "PhoneChangedEvent";
        internal const string EMAIL_CHANGED_EVENT_BUS = "EmailAddressChangedEvent";
        internal const string IM_CHANGED_EVENT_BUS = "IMAddressChangedEvent";

        public string ReferenceID
        {
            get { return (string)GetValue(ReferenceIDProperty); }
            set 
            { 
                // The value is stored first because both list loaders read ReferenceID back and
                // capture it before starting their worker threads.
                SetValue(ReferenceIDProperty, value);
                
                // Every assignment reloads all lists and rebuilds the type combo box, even when
                // the value is unchanged. isInitialized then stops the Loaded handler from loading
                // a second time.
                InitializeAddressesListBox();
                InitializeContactDetailsListBox();
                InitializeContactDetailTypeComboBox();

                isInitialized = true;
            }
        }

        public bool IsReadonly
        {
            get { return (bool)GetValue(IsReadonlyProperty); }
            set 
            { 
                SetValue(IsReadonlyProperty, value);

                // Raised in addition to the dependency property change, so code that listens to
                // this control through INotifyPropertyChanged sees the new value. ReferenceID
                // raises no such event.
                OnPropertyChanged("IsReadonly");
            }
        }

        /// <summary>
        /// Holds the id RegisterEditor returned for the most recently opened "Advanced" popup. It
        /// is written on a worker thread when a popup opens and read by whichever dialog_closed
        /// handler runs next, so opening another popup replaces it.
        /// </summary>
        private string editorId;
        /// <summary>
        /// Set to true only by the ReferenceID setter and never reset. The Loaded handler checks it
        /// to avoid a duplicate load.
        /// </summary>
        private bool isInitialized;

        #region Ctor
        /// <summary>
        /// InitializeComponent must run first because the handlers attach to named elements it
        /// creates. Listeners and client event registrations are set up before any ReferenceID is
        /// known.
        /// </summary>
        public ContactEditor()
        {
            InitializeComponent();
            InitializeEventHandlers();
            AddEventListeners();
            RegisterClientEvents();
        }

        /// <summary>
        /// Chains to the parameterless constructor, then the ReferenceID setter starts loading at
        /// once.
        /// </summary>
        public ContactEditor(string referenceId)
            : this()
        {
            ReferenceID = referenceId;
        }

        /// <summary>
        /// ReferenceID is assigned before IsReadonly, so the loads have already started when the
        /// read-only flag changes.
        /// </summary>
        public ContactEditor(string referenceId, bool isReadonly)
            : this()
        {
            ReferenceID = referenceId;
            IsReadonly = isReadonly;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Wires the add buttons, the form and advanced hyperlinks, the text boxes and the type
        /// combo box to their handlers. The list item click handlers and the expander handlers are
        /// not attached here.
        /// </summary>
        private void InitializeEventHandlers()
        {
            this.Loaded += new RoutedEventHandler(ContactEditor_Loaded);

            this.btnAddNewAddress.Click += new RoutedEventHandler(btnAddNewAddress_Click);
            this.btnAddNewContactDetail.Click += new RoutedEventHandler(btnAddNewContactDetail_Click);

            this.hyperlinkAddressesForm.Click += new RoutedEventHandler(hyperlinkAddressesForm_Click);
            this.hyperlinkContactDetailsForm.Click += new RoutedEventHandler(hyperlinkContactDetailsForm_Click);
            
            this.hyperlinkAdressAdvancedDetails.Click += new RoutedEventHandler(hyperlinkAdressAdvancedDetails_Click);
            this.hyperlinkContactDetailAdvancedDetails.Click += new RoutedEventHandler(hyperlinkContactDetailAdvancedDetails_Click);

            this.txtBoxAddress.TextChanged += new TextChangedEventHandler(txtBoxAddress_TextChanged);
            this.txtBoxCity.TextChanged += new TextChangedEventHandler(txtBoxCity_TextChanged);
            this.txtBoxState.TextChanged += new TextChangedEventHandler(txtBoxState_TextChanged);
            this.txtBoxZip.TextChanged += new TextChangedEventHandler(txtBoxZip_TextChanged);
            this.txtBoxCounty.TextChanged += new TextChangedEventHandler(txtBoxCounty_TextChanged);
            this.txtBoxCountry.TextChanged += new TextChangedEventHandler(txtBoxCountry_TextChanged);

            this.txtBoxContactDetailValue.TextChanged += new TextChangedEventHandler(txtBoxContactDetailValue_TextChanged);
            this.comboBoxSelectType.SelectionChanged += new SelectionChangedEventHandler(comboBoxSelectType_SelectionChanged);
        }

        /// <summary>
        /// Handles a ReferenceID that arrived without the CLR setter. isInitialized is not set
        /// here, so while it stays false, every Loaded event with a non-empty ReferenceID repeats
        /// all three initializers.
        /// </summary>
        private void ContactEditor_Loaded(object sender, RoutedEventArgs e)
        {
            //We might not get the ReferenceID in the constructor eg. form designer.
            if (!isInitialized && !string.IsNullOrEmpty(ReferenceID))
            {
                InitializeAddressesListBox();
                InitializeContactDetailsListBox();
                InitializeContactDetailTypeComboBox();
            }
        }

        /// <summary>
        /// Opens the "Advanced" popup for the selected contact detail type. Nothing happens when
        /// there is no selection or when the type matches none of the three branches, such as
        /// "Link". Each branch wraps a blank item in an edit context on a worker thread, registers
        /// an editor and stores its id in editorId. It then creates a 200 by 350 popup on the
        /// dispatcher and attaches the Closed handler for that item kind.
        /// </summary>
        private void hyperlinkContactDetailAdvancedDetails_Click(object sender, RoutedEventArgs e)
        {
            if (comboBoxSelectType.SelectedItem == null)
                return;

            if (comboBoxSelectType.SelectedItem.ToString() == "Phone"
                || comboBoxSelectType.SelectedItem.ToString() == "Pager"
                || comboBoxSelectType.SelectedItem.ToString() == "Fax")
            {
                // Parsed on the UI thread, before the worker starts, so the lambda captures a
                // plain value and does not read the combo box. For example, selecting Fax passes
                // the PhoneType member named Fax into the blank item.
                PhoneType type;
                Enum.TryParse(comboBoxSelectType.SelectedItem.ToString(), out type);
                SilverDispatcher.StartThread(
                    () =>
                    {
                        // The blank phone sits in a DataPair named "Input", with its PhoneType
                        // preset so the popup opens with the chosen kind.
                        string contextId = formEditService.GetEditObjectContext(SilverServices.Context, new TorveNor.ServiceLayer.Services.ContextData.DataPair() { Name = "Input", OutputValue = new PhoneForContactEditor() { PhoneType = type } });
                        TorveNor.Design.Properties.ContextProviderServiceClient contextProviderServiceClient = new TorveNor.Design.Properties.ContextProviderServiceClient();
                        // Overwrites editorId. dialog_closed_Phone later uses this value to fetch
                        // what was entered in the popup.
                        this.editorId = contextProviderServiceClient.RegisterEditor(SilverServices.Context, contextId);
                        SilverDispatcher.Send( () => 
                        {
                            // If GetEditObjectDialog gives back null, nothing is shown and no
                            // Closed handler is attached, so no save path runs.
                            SilverChildWindow dialog = LocalServicesHelper.EditObjectService.GetEditObjectDialog(contextId, PropertyEditorType.PopUp, "Advanced", new Size(200, 350));
                            if (dialog != null)
                            {
                                dialog.Closed += new EventHandler(dialog_closed_Phone);
                                dialog.Show();
                            }
                        });
                    });
            }
            else if (comboBoxSelectType.SelectedItem.ToString() == "Email")
            {
                // Same sequence as the phone branch, but with a blank email item and
                // dialog_closed_Email as the Closed handler.
                SilverDispatcher.StartThread(
                    () =>
                    {
                        string contextId = formEditService.GetEditObjectContext(SilverServices.Context, new TorveNor.ServiceLayer.Services.ContextData.DataPair() { Name = "Input", OutputValue = new EmailForContactEditor() });
                        TorveNor.Design.Properties.ContextProviderServiceClient contextProviderServiceClient = new TorveNor.Design.Properties.ContextProviderServiceClient();
                        this.editorId = contextProviderServiceClient.RegisterEditor(SilverServices.Context, contextId);
                        SilverDispatcher.Send(() => 
                        {
                            SilverChildWindow dialog = LocalServicesHelper.EditObjectService.GetEditObjectDialog(contextId, PropertyEditorType.PopUp, "Advanced", new Size(200, 350));
                            if (dialog != null)
                            {
                                dialog.Closed += new EventHandler(dialog_closed_Email);
                                dialog.Show();
                            }
                        });
                    });
            }
            else if (comboBoxSelectType.SelectedItem.ToString() == "IMSkype"
                || comboBoxSelectType.SelectedItem.ToString() == "MSN"
                || comboBoxSelectType.SelectedItem.ToString() == "GoogleTalk"
                || comboBoxSelectType.SelectedItem.ToString() == "IMOther")
            {
                InstantMessengerNetwork network;
                // The four IM entries map onto InstantMessengerNetwork by name. The parsed network
                // is preset on the blank item so the popup starts with it.
                Enum.TryParse(comboBoxSelectType.SelectedItem.ToString(), out network);
                SilverDispatcher.StartThread(
                    () =>
                    {
                        string contextId = formEditService.GetEditObjectContext(SilverServices.Context, new TorveNor.ServiceLayer.Services.ContextData.DataPair() { Name = "Input", OutputValue = new InstantMessengerForContactEditor() { InstantMessengerType = network } });
                        TorveNor.Design.Properties.ContextProviderServiceClient contextProviderServiceClient = new TorveNor.Design.Properties.ContextProviderServiceClient();
                        this.editorId = contextProviderServiceClient.RegisterEditor(SilverServices.Context, contextId);
                        SilverDispatcher.Send( () => 
                        {
                            SilverChildWindow dialog = LocalServicesHelper.EditObjectService.GetEditObjectDialog(contextId, PropertyEditorType.PopUp, "Advanced", new Size(200, 350));
                            if (dialog != null)
                            {
                                dialog.Closed += new EventHandler(dialog_closed_IM);
                                dialog.Show();
                            }
                        });
                    });
            }
        }

        /// <summary>
        /// The address version of the advanced popup. It does not depend on the combo box: it edits
        /// a blank AddressForContactEditor and sends the result to dialog_closed.
        /// </summary>
        private void hyperlinkAdressAdvancedDetails_Click(object sender, RoutedEventArgs e)
        {
            SilverDispatcher.StartThread(
                () => 
                {
                    string contextId = formEditService.GetEditObjectContext(SilverServices.Context, new TorveNor.ServiceLayer.Services.ContextData.DataPair() { Name = "Input", OutputValue = new AddressForContactEditor() });
                    TorveNor.Design.Properties.ContextProviderServiceClient contextProviderServiceClient = new TorveNor.Design.Properties.ContextProviderServiceClient();
                    // Replaces editorId with this popup's editor id, which dialog_closed reads
                    // when the popup closes.
                    this.editorId = contextProviderServiceClient.RegisterEditor(SilverServices.Context, contextId);
                    SilverDispatcher.Send( () =>
                    {
                        SilverChildWindow dialog = LocalServicesHelper.EditObjectService.GetEditObjectDialog(contextId, PropertyEditorType.PopUp, "Advanced", new Size(200, 350));
                        if (dialog != null)
                        {
                            dialog.Closed += new EventHandler(dialog_closed);
                            dialog.Show();
                        }
                    });
                });
        }

        /// <summary>
        /// DialogResult is a nullable bool, so only an explicit true saves; false or null does
        /// nothing. On a worker thread, the edited object is fetched through editorId and given a
        /// fresh GUID as AddressId. It is appended to the list on the dispatcher and then sent to
        /// the address service with the ReferenceID captured beforehand.
        /// </summary>
        private void dialog_closed(object sender, EventArgs e)
        {
            SilverChildWindow dialog = sender as SilverChildWindow;
            if (dialog.DialogResult == true)
            {
                // Read here on the UI thread, because a dependency property cannot be read from
                // the worker thread that follows.
                string referenceID = ReferenceID;
                SilverDispatcher.StartThread(
                    () =>
                    {
                        AddressForContactEditor address;
                        TorveNor.ServiceLayer.Services.ContextData.DataPair entityContext = formEditService.GetEditedObject(SilverServices.Context, this.editorId);

                        address = entityContext.OutputValue as AddressForContactEditor;
                        // The GUID is assigned on the client, so the local list and the save
                        // request carry the same AddressId.
                        if (address != null)
                            address.AddressId = Guid.NewGuid().ToString();

                        // The list update goes to the dispatcher before the save call on the next
                        // line, so the address appears without waiting for the service.
                        SilverDispatcher.Send(() => 
                        {
                            addressesList.Add(address);
                            RefreshAddressesList();
                        });

                        addressServiceClient.AddAddressFromContactEditor(SilverServices.Context, address, referenceID);

                    });
            }
        }

        /// <summary>
        /// The phone counterpart of dialog_closed. Besides a new PhoneId, it replaces the object's
        /// PhoneType with the type currently selected in the combo box.
        /// </summary>
        private void dialog_closed_Phone(object sender, EventArgs e)
        {
            SilverChildWindow dialog = sender as SilverChildWindow;
            if (dialog.DialogResult == true)
            {
                PhoneType type;
                // Read when the popup closes, not when it opened. If the combo box selection
                // changes while the popup is open, the newer type is the one saved.
                Enum.TryParse(comboBoxSelectType.SelectedItem.ToString(), out type);
                string referenceID = ReferenceID;
                SilverDispatcher.StartThread(
                    () =>
                    {
                        PhoneForContactEditor phone;
                        TorveNor.ServiceLayer.Services.ContextData.DataPair entityContext = formEditService.GetEditedObject(SilverServices.Context, this.editorId);

                        phone = entityContext.OutputValue as PhoneForContactEditor;
                        if (phone != null)
                        {
                            phone.PhoneId = Guid.NewGuid().ToString();
                            phone.PhoneType = type;
                        }

                        SilverDispatcher.Send(
                        () => 
                        {
                            phoneDetailsList.Add(phone);
                            RefreshPhoneDetailsList();
                        });

                        phoneServiceClient.AddPhoneFromContactEditor(SilverServices.Context, phone, referenceID);
                    });
            }
        }

        /// <summary>
        /// The email counterpart: a new EmailId, then a list append on the dispatcher, then
        /// AddEmailFromContactEditor with the captured ReferenceID.
        /// </summary>
        private void dialog_closed_Email(object sender, EventArgs e)
        {
            SilverChildWindow dialog = sender as SilverChildWindow;
            if (dialog.DialogResult == true)
            {
                string referenceID = ReferenceID;
                SilverDispatcher.StartThread(
                    () =>
                    {
                        EmailForContactEditor email;
                        TorveNor.ServiceLayer.Services.ContextData.DataPair entityContext = formEditService.GetEditedObject(SilverServices.Context, this.editorId);

                        email = entityContext.OutputValue as EmailForContactEditor;
                        if (email != null)
                        {
                            email.EmailId = Guid.NewGuid().ToString();
                        }

                        SilverDispatcher.Send( () => 
                        {
                            emailDetailsList.Add(email);
                            RefreshEmailDetailsList();
                        });

                        emailServiceClient.AddEmailFromContactEditor(SilverServices.Context, email, referenceID);
                    });
            }
        }

        /// <summary>
        /// The IM counterpart. Only a new InstantMessengerId is assigned. Unlike the phone
        /// handler's PhoneType, no network is re-applied here, so the network comes from the edited
        /// object.
        /// </summary>
        private void dialog_closed_IM(object sender, EventArgs e)
        {
            SilverChildWindow dialog = sender as SilverChildWindow;
            if (dialog.DialogResult == true)
            {
                string referenceID = ReferenceID;
                SilverDispatcher.StartThread(
                    () =>
                    {
                        InstantMessengerForContactEditor im;
                        TorveNor.ServiceLayer.Services.ContextData.DataPair entityContext = formEditService.GetEditedObject(SilverServices.Context, this.editorId);

                        im = entityContext.OutputValue as InstantMessengerForContactEditor;
                        if (im != null)
                        {
                            im.InstantMessengerId = Guid.NewGuid().ToString();
                        }

                        SilverDispatcher.Send(() => 
                        {
                            imDetailsList.Add(im);
                            RefreshIMDetailsList();
                        });

                        imServiceClient.AddIMFromContactEditor(SilverServices.Context, im, referenceID);
                    });
            }
        }

        /// <summary>
        /// Forwards the clicked element. Its DataContext must be an AddressForContactEditor for the
        /// menu lookup to work.
        /// </summary>
        private void addressListItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenuAddress(sender);
        }

        /// <summary>
        /// Forwards the clicked element, whose DataContext must be a PhoneForContactEditor.
        /// </summary>
        private void phoneListItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenuForPhone(sender);
        }

        /// <summary>
        /// Forwards the clicked element, whose DataContext must be an EmailForContactEditor.
        /// </summary>
        private void emailListItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenuForEmail(sender);
        }

        /// <summary>
        /// Forwards the clicked element, whose DataContext must be an
        /// InstantMessengerForContactEditor.
        /// </summary>
        private void imListItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenuForIM(sender);
        }

        /// <summary>
        /// Toggles the contact detail form. The hyperlink text always names the action the next
        /// click will perform.
        /// </summary>
        private void hyperlinkContactDetailsForm_Click(object sender, RoutedEventArgs e)
        {
            if (gridContactDetailsForm.Visibility == System.Windows.Visibility.Visible)
            {
                gridContactDetailsForm.Visibility = System.Windows.Visibility.Collapsed;
                hyperlinkContactDetailsForm.Content = "Add New";
            }
            else
            {
                gridContactDetailsForm.Visibility = System.Windows.Visibility.Visible;
                hyperlinkContactDetailsForm.Content = "Hide Form";
            }
        }

        /// <summary>
        /// The same toggle for the address form. InitializeAddressesListBox also collapses this
        /// form when addresses are loaded.
        /// </summary>
        private void hyperlinkAddressesForm_Click(object sender, RoutedEventArgs e)
        {
            if (gridAddressesForm.Visibility == System.Windows.Visibility.Visible)
            {
                gridAddressesForm.Visibility = System.Windows.Visibility.Collapsed;
                hyperlinkAddressesForm.Content = "Add New";
            }
            else
            {
                gridAddressesForm.Visibility = System.Windows.Visibility.Visible;
                hyperlinkAddressesForm.Content = "Hide Form";
            }
        }

        /// <summary>
        /// Adapts the input fields to the selected type by comparing the item's text. "Phone" shows
        /// gridPhoneDetails with the hint "Number". "Pager" or "Fax" hide that grid but keep
        /// "Number". "Email" sets "Email Address". "Link" hides the value box and its hint and
        /// shows the auxiliary field with the hint "URL". Other types, such as the IM ones, keep
        /// the previous hint text.
        /// </summary>
        private void comboBoxSelectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxSelectType.SelectedItem != null)
            {
                txtHintSelectType.Visibility = System.Windows.Visibility.Collapsed;
                txtBoxContactDetailValue.IsEnabled = true;

                if (comboBoxSelectType.SelectedItem.ToString() == "Phone")
                {
                    gridPhoneDetails.Visibility = System.Windows.Visibility.Visible;
                    txtHintContactDetailValue.Text = "Number";
                }
                else
                {
                    gridPhoneDetails.Visibility = System.Windows.Visibility.Collapsed;
                }
                if (comboBoxSelectType.SelectedItem.ToString() == "Pager"
                    || comboBoxSelectType.SelectedItem.ToString() == "Fax")
                    txtHintContactDetailValue.Text = "Number";
                if (comboBoxSelectType.SelectedItem.ToString() == "Email")
                    txtHintContactDetailValue.Text = "Email Address";
                if (comboBoxSelectType.SelectedItem.ToString() == "Link")
                {
                    txtHintContactDetailValue.Visibility = System.Windows.Visibility.Collapsed;
                    txtBoxContactDetailValue.Visibility = System.Windows.Visibility.Collapsed;
                    gridAuxValue.Visibility = System.Windows.Visibility.Visible;
                    txtHintAuxValue.Text = "URL";
                }
                else
                {
                    txtHintContactDetailValue.Visibility = System.Windows.Visibility.Visible;
                    txtBoxContactDetailValue.Visibility = System.Windows.Visibility.Visible;
                    gridAuxValue.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                // Reached when the selection becomes null, for example from
                // ClearContactDetailValues. The type hint comes back and the value box is
                // disabled.
                txtHintSelectType.Visibility = System.Windows.Visibility.Visible;
                txtBoxContactDetailValue.IsEnabled = false;
                txtHintContactDetailValue.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each address text box re-checks the address Add button and shows its watermark hint only
        /// while the box is empty.
        /// </summary>
        private void txtBoxCountry_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetAddAddressBtnStatus();
            if (!string.IsNullOrEmpty(txtBoxCountry.Text))
                txtHintCountry.Visibility = System.Windows.Visibility.Collapsed;
            else
                txtHintCountry.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Same pattern for the county box.
        /// </summary>
        private void txtBoxCounty_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetAddAddressBtnStatus();
            if (!string.IsNullOrEmpty(txtBoxCounty.Text))
                txtHintCounty.Visibility = System.Windows.Visibility.Collapsed;
            else
                txtHintCounty.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Same pattern for the zip box.
        /// </summary>
        private void txtBoxZip_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetAddAddressBtnStatus();
            if (!string.IsNullOrEmpty(txtBoxZip.Text))
                txtHintZip.Visibility = System.Windows.Visibility.Collapsed;
            else
                txtHintZip.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Same pattern for the state box.
        /// </summary>
        private void txtBoxState_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetAddAddressBtnStatus();
            if (!string.IsNullOrEmpty(txtBoxState.Text))
                txtHintState.Visibility = System.Windows.Visibility.Collapsed;
            else
                txtHintState.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Same pattern for the city box.
        /// </summary>
        private void txtBoxCity_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetAddAddressBtnStatus();
            if (!string.IsNullOrEmpty(txtBoxCity.Text))
                txtHintCity.Visibility = System.Windows.Visibility.Collapsed;
            else
                txtHintCity.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// This box alone decides whether the contact detail Add button is enabled. Its hint is
        /// shown only while the box is empty.
        /// </summary>
        private void txtBoxContactDetailValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetAddContactDetailBtnStatus();
            if (!string.IsNullOrEmpty(txtBoxContactDetailValue.Text))
                txtHintContactDetailValue.Visibility = System.Windows.Visibility.Collapsed;
            else
                txtHintContactDetailValue.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Builds an item of the selected type from the form and gives it a client-side GUID. It
        /// starts the save on a worker thread, appends the item to the local list at once and then
        /// clears the form. A type with no branch here, such as "Link", only clears the form.
        /// </summary>
        private void btnAddNewContactDetail_Click(object sender, RoutedEventArgs e)
        {
            string referenceID = ReferenceID;
            if (comboBoxSelectType.SelectedItem.ToString() == "Phone"
                || comboBoxSelectType.SelectedItem.ToString() == "Pager"
                || comboBoxSelectType.SelectedItem.ToString() == "Fax")
            {
                PhoneType type;
                Enum.TryParse(comboBoxSelectType.SelectedItem.ToString(), out type);
                // A null IsChecked becomes false through GetValueOrDefault. The Extension text is
                // copied whether or not HasExtension is checked.
                PhoneForContactEditor phone = new PhoneForContactEditor()
                {
                    PhoneId = Guid.NewGuid().ToString(),
                    Number = txtBoxContactDetailValue.Text,
                    IsSMSCapable = chkBoxSMSCapable.IsChecked.GetValueOrDefault(),
                    HasExtension = chkBoxHasExt.IsChecked.GetValueOrDefault(),
                    Extension = txtBoxExtension.Text,
                    PhoneType = type
                };
                // The list is updated right away, not after this background save returns.
                SilverDispatcher.StartThread(() => phoneServiceClient.AddPhoneFromContactEditor(SilverServices.Context, phone, referenceID));

                //Add new contact detail to the list
                phoneDetailsList.Add(phone);
                RefreshPhoneDetailsList();
            }
            else if (comboBoxSelectType.SelectedItem.ToString() == "Email")
            {
                EmailForContactEditor email = new EmailForContactEditor()
                {
                    EmailId = Guid.NewGuid().ToString(),
                    EmailAddress = txtBoxContactDetailValue.Text
                };
                SilverDispatcher.StartThread(() => emailServiceClient.AddEmailFromContactEditor(SilverServices.Context, email, referenceID));

                //Add new contact detail to the list
                emailDetailsList.Add(email);
                RefreshEmailDetailsList();
            }
            else if (comboBoxSelectType.SelectedItem.ToString() == "IMSkype"
                || comboBoxSelectType.SelectedItem.ToString() == "MSN"
                || comboBoxSelectType.SelectedItem.ToString() == "GoogleTalk"
                || comboBoxSelectType.SelectedItem.ToString() == "IMOther")
            {
                InstantMessengerNetwork network;
                Enum.TryParse(comboBoxSelectType.SelectedItem.ToString(), out network);
                InstantMessengerForContactEditor im = new InstantMessengerForContactEditor()
                {
                    InstantMessengerId = Guid.NewGuid().ToString(),
                    InstantMessengerUserName = txtBoxContactDetailValue.Text,
                    InstantMessengerType = network
                };
                SilverDispatcher.StartThread(() => imServiceClient.AddIMFromContactEditor(SilverServices.Context, im, referenceID));

                //Add new contact detail to the list
                imDetailsList.Add(im);
                RefreshIMDetailsList();
            }

            // Clearing sets the selection to null, which disables the value box through
            // comboBoxSelectType_SelectionChanged. Emptying the value text disables the Add button
            // through its TextChanged handler.
            ClearContactDetailValues();
        }

        /// <summary>
        /// The address line box follows the same pattern as the other address fields.
        /// </summary>
        private void txtBoxAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetAddAddressBtnStatus();
            if (!String.IsNullOrEmpty(txtBoxAddress.Text))
                txtHintAddress.Visibility = System.Windows.Visibility.Collapsed;
            else
                txtHintAddress.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The address counterpart of the contact detail add. Any of the six fields may be empty,
        /// because the button is enabled as soon as one of them has text.
        /// </summary>
        private void btnAddNewAddress_Click(object sender, RoutedEventArgs e)
        {
            string referenceID = ReferenceID;
            AddressForContactEditor address = new AddressForContactEditor()
            {
                AddressId = Guid.NewGuid().ToString(),
                Address = txtBoxAddress.Text,
                City = txtBoxCity.Text,
                Country = txtBoxCountry.Text,
                County = txtBoxCounty.Text,
                State = txtBoxState.Text,
                Zip = txtBoxZip.Text
            };
            SilverDispatcher.StartThread(() => addressServiceClient.AddAddressFromContactEditor(SilverServices.Context, address, referenceID));

            //Add new address to the list
            addressesList.Add(address);
            RefreshAddressesList();

            // Emptying all six boxes fires their TextChanged handlers, which bring back the hints
            // and disable the button.
            ClearAddressValues();
        }

        /// <summary>
        /// The payload is ignored; the whole address list is reloaded for the current ReferenceID.
        /// </summary>
        private void OnAddressChangedEvent(Address address)
        {
            InitializeAddressesListBox();
        }

        private void OnPhoneChangedEvent(Phone phone)
        {
            // The phone payload is ignored; only the phone list is reloaded, not the emails or
            // IMs.
            InitializePhoneDetails();
        }

        private void OnEmailChangedEvent(EmailAddress emailAddress)
        {
            // The email payload is ignored; only the email list is reloaded.
            InitializeEmailDetails();
        }

        private void OnIMChangedEvent(InstantMessengerAddress imAddress)
        {
            // The IM payload is ignored; only the IM list is reloaded.
            InitializeIMDetails();
        }

        /// <summary>
        /// When the phone list is collapsed, this shows it and rotates polygonPhone 90 degrees
        /// about (3.5, 3.5). Otherwise it hides the list and sets the angle back to 0. A new
        /// RotateTransform is created on every click.
        /// </summary>
        protected void stackPanelPhone_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (listBoxPhoneDetailItems.Visibility == System.Windows.Visibility.Collapsed)
            {
                polygonPhone.RenderTransform = new RotateTransform() { Angle = 90, CenterX = 3.5, CenterY = 3.5 };
                listBoxPhoneDetailItems.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                polygonPhone.RenderTransform = new RotateTransform() { Angle = 0, CenterX = 3.5, CenterY = 3.5 };
                listBoxPhoneDetailItems.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The same expand and collapse behavior for the email list and polygonEmail.
        /// </summary>
        protected void stackPanelEmail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (listBoxEmailDetailItems.Visibility == System.Windows.Visibility.Collapsed)
            {
                polygonEmail.RenderTransform = new RotateTransform() { Angle = 90, CenterX = 3.5, CenterY = 3.5 };
                listBoxEmailDetailItems.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                polygonEmail.RenderTransform = new RotateTransform() { Angle = 0, CenterX = 3.5, CenterY = 3.5 };
                listBoxEmailDetailItems.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The same expand and collapse behavior for the IM list and polygonIM.
        /// </summary>
        protected void stackPanelIM_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (listBoxIMDetailItems.Visibility == System.Windows.Visibility.Collapsed)
            {
                polygonIM.RenderTransform = new RotateTransform() { Angle = 90, CenterX = 3.5, CenterY = 3.5 };
                listBoxIMDetailItems.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                polygonIM.RenderTransform = new RotateTransform() { Angle = 0, CenterX = 3.5, CenterY = 3.5 };
                listBoxIMDetailItems.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        
        #endregion

        #region Event Listeners

        /// <summary>
        /// Subscribes this control to the four bus channels with typed payloads, each routed to the
        /// matching On...ChangedEvent handler.
        /// </summary>
        private void AddEventListeners()
        {
            NotificationBusUtils.AddListener<Address>(this, ADDRESS_CHANGED_EVENT_BUS, OnAddressChangedEvent);
            NotificationBusUtils.AddListener<Phone>(this, PHONE_CHANGED_EVENT_BUS, OnPhoneChangedEvent);
            NotificationBusUtils.AddListener<EmailAddress>(this, EMAIL_CHANGED_EVENT_BUS, OnEmailChangedEvent);
            NotificationBusUtils.AddListener<InstantMessengerAddress>(this, IM_CHANGED_EVENT_BUS, OnIMChangedEvent);
        }

        #endregion

        #region Client Events

        /// <summary>
        /// Each name is unregistered and then registered again, so every new editor resets these
        /// four registrations before making its own.
        /// </summary>
        private void RegisterClientEvents()
        {
            ClientEventsHandler.UnRegister(ADDRESS_CHANGED_EVENT_BUS);
            ClientEventsHandler.UnRegister(PHONE_CHANGED_EVENT_BUS);
            ClientEventsHandler.UnRegister(EMAIL_CHANGED_EVENT_BUS);
            ClientEventsHandler.UnRegister(IM_CHANGED_EVENT_BUS);

            ClientEventsHandler.Register(ADDRESS_CHANGED_EVENT_BUS, ADDRESS_CHANGED_EVENT_BUS);
            ClientEventsHandler.Register(PHONE_CHANGED_EVENT_BUS, PHONE_CHANGED_EVENT_BUS);
            ClientEventsHandler.Register(EMAIL_CHANGED_EVENT_BUS, EMAIL_CHANGED_EVENT_BUS);
            ClientEventsHandler.Register(IM_CHANGED_EVENT_BUS, IM_CHANGED_EVENT_BUS);
        }

        #endregion

        #region Initializers

        /// <summary>
        /// Initializes the phone details
        /// </summary>
        private void InitializePhoneDetails()
        {
            // Captured on the UI thread so the worker lambda does not read the dependency
            // property.
            string referenceID = ReferenceID;
            SilverDispatcher.StartThread(
                () =>
                {
                    // This runs on a worker thread; the list is refilled and the ListBox refreshed
                    // on the UI thread below.
                    var phones = phoneServiceClient.GetAllPhonesForAccountForContactEditor(SilverServices.Context, referenceID);
                    SilverDispatcher.Send(() => 
                    {
                        // Clear then AddRange keeps the same list instance that the add handlers
                        // append to, rather than replacing it.
                        phoneDetailsList.Clear();
                        phoneDetailsList.AddRange(phones);
                        RefreshPhoneDetailsList();
                    });
                });
        }

        /// <summary>
        /// Refreshes the phone details list
        /// </summary>
        private void RefreshPhoneDetailsList()
        {
            // List<T> raises no change notifications, and assigning the same instance again would
            // not count as a change. Setting null first forces the ListBox to rebuild its items
            // from the current contents.
            listBoxPhoneDetailItems.ItemsSource = null;
            listBoxPhoneDetailItems.ItemsSource = phoneDetailsList;
        }

        /// <summary>
        /// Initializes the email details
        /// </summary>
        private void InitializeEmailDetails()
        {
            // Same worker-then-dispatcher pattern as InitializePhoneDetails, for emails only.
            string referenceID = ReferenceID;
            SilverDispatcher.StartThread
                (
                () => 
                {
                    var emails = emailServiceClient.GetAllEmailsForAccountForContactEditor(SilverServices.Context, referenceID);
                    SilverDispatcher.Send (() =>
                        {
                            emailDetailsList.Clear();
                            // Replaces the contents of the shared email list in place.
                            emailDetailsList.AddRange(emails);
                            RefreshEmailDetailsList();
                        });
                });
        }

        /// <summary>
        /// Refreshes the email details list
        /// </summary>
        private void RefreshEmailDetailsList()
        {
            // Clears ItemsSource and then re-assigns it to rebind the email ListBox.
            listBoxEmailDetailItems.ItemsSource = null;
            listBoxEmailDetailItems.ItemsSource = emailDetailsList;
        }

        /// <summary>
        /// Initializes the IM details
        /// </summary>

        private void InitializeIMDetails()
        {
            // Same worker-then-dispatcher pattern, for instant messenger accounts only.
            string referenceID = ReferenceID;
            SilverDispatcher.StartThread(
               () =>
               {
                   var ims = imServiceClient.GetAllIMsForAccountForContactEditor(SilverServices.Context, referenceID);
                   SilverDispatcher.Send(() =>
                   {
                       imDetailsList.Clear();
                       imDetailsList.AddRange(ims);
                       RefreshIMDetailsList();
                   });
               });
        }

        /// <summary>
        /// Refreshes the IM details list
        /// </summary>
        private void RefreshIMDetailsList()
        {
            // Clears ItemsSource and then re-assigns it to rebind the IM ListBox.
            listBoxIMDetailItems.ItemsSource = null;
            listBoxIMDetailItems.ItemsSource = imDetailsList;
        }

        /// <summary>
        /// Initializes the AddressesListBox
        /// </summary>
        private void InitializeAddressesListBox()
        {
            // Reloads addresses for the ReferenceID captured on the UI thread, then replaces and
            // rebinds the list on the dispatcher.
            string referenceID = ReferenceID;
            SilverDispatcher.StartThread(
                () => 
                {
                    var addresses = addressServiceClient.GetAllAddressesForAccountForContactEditor(SilverServices.Context, referenceID);
                    SilverDispatcher.Send( () =>
                        {
                            addressesList.Clear();
                            addressesList.AddRange(addresses);
                            RefreshAddressesList();

                            // For example, loading two addresses while the form is open collapses
                            // it and resets the hyperlink to "Add New". Zero addresses leave the
                            // form as it is.
                            if (addressesList.Count != 0)
                            {
                                if (gridAddressesForm.Visibility == System.Windows.Visibility.Visible)
                                {
                                    gridAddressesForm.Visibility = System.Windows.Visibility.Collapsed;
                                    hyperlinkAddressesForm.Content = "Add New";
                                }
                            }
                        });
                });
        }

        /// <summary>
        /// Refreshes the addresss list
        /// </summary>
        private void RefreshAddressesList()
        {
            // Clears ItemsSource and then re-assigns it to rebind the address ListBox.
            listBoxAddresses.ItemsSource = null;
            listBoxAddresses.ItemsSource = addressesList;
        }

        /// <summary>
        /// Initializes the contact details lists
        /// </summary>
        private void InitializeContactDetailsListBox()
        {
            // The three reads run one after another on a single worker. The lists change only
            // after all three have returned, in one dispatcher callback, so the three ListBoxes
            // refresh together.
            string referenceID = ReferenceID;
            SilverDispatcher.StartThread(
                () => 
                {
                    var phones = phoneServiceClient.GetAllPhonesForAccountForContactEditor(SilverServices.Context, referenceID);
                    var emails = emailServiceClient.GetAllEmailsForAccountForContactEditor(SilverServices.Context, referenceID);
                    var ims = imServiceClient.GetAllIMsForAccountForContactEditor(SilverServices.Context, referenceID);
                    SilverDispatcher.Send( () =>
                        {
                            phoneDetailsList.Clear();
                            phoneDetailsList.AddRange(phones);
                            emailDetailsList.Clear();
                            emailDetailsList.AddRange(emails);
                            imDetailsList.Clear();
                            imDetailsList.AddRange(ims);
                            RefreshPhoneDetailsList();
                            RefreshEmailDetailsList();
                            RefreshIMDetailsList();

                            // For example, 0 phones, 2 emails and 0 IMs collapse an open form. All
                            // three empty leave the form unchanged.
                            if (phoneDetailsList.Count != 0 || emailDetailsList.Count != 0 || imDetailsList.Count != 0)
                            {
                                if (gridContactDetailsForm.Visibility == System.Windows.Visibility.Visible)
                                {
                                    gridContactDetailsForm.Visibility = System.Windows.Visibility.Collapsed;
                                    hyperlinkContactDetailsForm.Content = "Add New";
                                }
                            }
                        });
                });
        }

        /// <summary>
        /// Initializes the ContactDetailTypeComboBox
        /// </summary>
        private void InitializeContactDetailTypeComboBox()
        {
            // The public static fields of the ContactDetailType enum are its members. Enum.Parse
            // with ignoreCase turns each field name back into its value. The items' ToString()
            // then gives the member names that this class's string comparisons match.
            Type type = typeof(ContactDetailType);
            ObservableCollection<ContactDetailType> contactDetailType = new ObservableCollection<ContactDetailType>();
            FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (var field in fields)
            {
                contactDetailType.Add((ContactDetailType)Enum.Parse(type, field.Name, true));
            }
            // A new collection is assigned on each call, so every ReferenceID assignment rebuilds
            // the items.
            comboBoxSelectType.ItemsSource = contactDetailType;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Enabled when at least one of the six boxes has text. For example, only Zip set to
        /// "12345" enables the button, and all six empty disables it.
        /// </summary>
        private void SetAddAddressBtnStatus()
        {
            if (!String.IsNullOrEmpty(txtBoxAddress.Text) || 
                !String.IsNullOrEmpty(txtBoxCity.Text) ||
                !String.IsNullOrEmpty(txtBoxState.Text) ||
                !String.IsNullOrEmpty(txtBoxZip.Text) ||
                !String.IsNullOrEmpty(txtBoxCounty.Text) ||
                !String.IsNullOrEmpty(txtBoxCountry.Text))
                btnAddNewAddress.IsEnabled = true;
            else
                btnAddNewAddress.IsEnabled = false;
        }

        /// <summary>
        /// Enabled only while the value box has text; the selected type is not checked here.
        /// </summary>
        private void SetAddContactDetailBtnStatus()
        {
            if (!String.IsNullOrEmpty(txtBoxContactDetailValue.Text))
                btnAddNewContactDetail.IsEnabled = true;
            else
                btnAddNewContactDetail.IsEnabled = false;
        }

        /// <summary>
        /// Clears the address values after adding to DB
        /// </summary>
        private void ClearAddressValues()
        {
            // The chained assignment sets all six boxes to String.Empty, and each one fires its
            // TextChanged handler.
            txtBoxAddress.Text = txtBoxCity.Text = txtBoxState.Text = txtBoxZip.Text = txtBoxCounty.Text = txtBoxCountry.Text = String.Empty;
        }

        /// <summary>
        /// Clears the contact details values after adding to DB
        /// </summary>
        private void ClearContactDetailValues()
        {
            // The selection is reset first, so the SelectionChanged handler runs before the text
            // boxes are emptied.
            comboBoxSelectType.SelectedItem = null;
            txtBoxContactDetailValue.Text = String.Empty;
            txtHintContactDetailValue.Text = String.Empty;
            chkBoxSMSCapable.IsChecked = false;
            chkBoxHasExt.IsChecked = false;
            txtBoxExtension.Text = String.Empty;
            // The phone fields and the auxiliary URL box are also reset, whichever type was just
            // added.
            txtBoxAuxValue.Text = String.Empty;
        }

        /// <summary>
        /// On a worker thread, looks up the phone behind the clicked element and asks the folder
        /// service for all actions on that entity. On the dispatcher it builds a context menu and
        /// shows it to the left of the element. No menu appears when the actions or the built items
        /// are null or empty.
        /// </summary>
        private void ShowContextMenuForPhone(object sender)
        {

            FrameworkElement frameworkElement = sender as FrameworkElement;
            // DataContext is cast directly, so an element bound to any other type throws
            // InvalidCastException here.
            PhoneForContactEditor phone = frameworkElement != null
                                              ? (PhoneForContactEditor) frameworkElement.DataContext
                                              : null;
            
            if (frameworkElement != null)
            {
                SilverDispatcher.StartThread(() =>
                {
                    var folderSevice = new FolderServiceClient();


                    Phone entity = phoneServiceClient.GetByID(SilverServices.Context, phone.PhoneId);
                    if (entity == null)
                    {
                        // A null lookup ends the worker with this exception before any actions are
                        // requested.
                        throw new InvalidOperationException("Phone '" + phone.PhoneId + "' not found.");
                    }
                    // The entity's runtime type full name and its id identify it to the folder
                    // service. EntityActionType.All asks for every action type.
                    var actions = folderSevice.GetActionsForAnyEntity(SilverServices.Context, 
                        new EntityActionType[] { EntityActionType.All }, entity.GetType().FullName, phone.PhoneId);
                     SilverDispatcher.Send(() =>
                    {
                        if (actions == null || actions.Length == 0)
                            return;

                        var backingItems = ContextMenuItemsBuilder.BuildActions(actions ?? new BaseActionType[0],
                            entity.GetType().FullName, entity.PhoneId);

                        if (backingItems == null || backingItems.Length == 0)
                            return;

                        ContextMenuView contextMenu = new ContextMenuView(backingItems)
                        {
                            Highlighted = true
                        };

                        // The chained assignment sets both flags to true.
                        contextMenu.AutoCloseMenu = contextMenu.AutoHideMenu = true;
                        contextMenu.ShowAtLeft(frameworkElement);
                    });
                });
            }
        }

        /// <summary>
        /// The email counterpart of ShowContextMenuForPhone. The menu is also shown to the left.
        /// </summary>
        private void ShowContextMenuForEmail(object sender)
        {

            FrameworkElement frameworkElement = sender as FrameworkElement;
            EmailForContactEditor email = frameworkElement != null
                                              ? (EmailForContactEditor) frameworkElement.DataContext
                                              : null;
            
            if (frameworkElement != null)
            {
                SilverDispatcher.StartThread(() =>
                {
                    var folderSevice = new FolderServiceClient();

                    // The id comes from the clicked item's DataContext; a null result ends the
                    // worker with the exception below.
                    EmailAddress entity = emailServiceClient.GetByID(SilverServices.Context, email.EmailId);
                    if (entity == null)
                    {
                        throw new InvalidOperationException("Email '" + email.EmailId + "' not found.");
                    }
                    var actions = folderSevice.GetActionsForAnyEntity(SilverServices.Context, 
                        new EntityActionType[] { EntityActionType.All }, entity.GetType().FullName, email.EmailId);
                     SilverDispatcher.Send(() =>
                    {
                        if (actions == null || actions.Length == 0)
                            return;

                        var backingItems = ContextMenuItemsBuilder.BuildActions(actions ?? new BaseActionType[0],
                            entity.GetType().FullName, entity.EmailId);

                        if (backingItems == null || backingItems.Length == 0)
                            return;

                        ContextMenuView contextMenu = new ContextMenuView(backingItems)
                        {
                            Highlighted = true
                        };

                        contextMenu.AutoCloseMenu = contextMenu.AutoHideMenu = true;
                        contextMenu.ShowAtLeft(frameworkElement);
                    });
                });
            }
        }

        /// <summary>
        /// The IM counterpart of ShowContextMenuForPhone. The menu is also shown to the left.
        /// </summary>
        private void ShowContextMenuForIM(object sender)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            InstantMessengerForContactEditor instantMessenger = frameworkElement != null
                                              ? (InstantMessengerForContactEditor)frameworkElement.DataContext
                                              : null;

            if (frameworkElement != null)
            {
                SilverDispatcher.StartThread(() =>
                {
                    var folderSevice = new FolderServiceClient();

                    // The lookup uses InstantMessengerId; a null result stops the worker before
                    // any actions are fetched.
                    InstantMessengerAddress entity = imServiceClient.GetByID(SilverServices.Context, instantMessenger.InstantMessengerId);
                    if (entity == null)
                    {
                        throw new InvalidOperationException("IM '" + instantMessenger.InstantMessengerId + "' not found.");
                    }
                    var actions = folderSevice.GetActionsForAnyEntity(SilverServices.Context, 
                        new EntityActionType[] { EntityActionType.All }, entity.GetType().FullName, instantMessenger.InstantMessengerId);
                     SilverDispatcher.Send(() =>
                    {
                        if (actions == null || actions.Length == 0)
                            return;

                        var backingItems = ContextMenuItemsBuilder.BuildActions(actions ?? new BaseActionType[0],
                            entity.GetType().FullName, entity.InstantMessengerId);

                        if (backingItems == null || backingItems.Length == 0)
                            return;

                        ContextMenuView contextMenu = new ContextMenuView(backingItems)
                        {
                            Highlighted = true
                        };

                        contextMenu.AutoCloseMenu = contextMenu.AutoHideMenu = true;
                        contextMenu.ShowAtLeft(frameworkElement);
                    });
                });
            }
        }

        /// <summary>
        /// The address counterpart. It is the only one of the four that opens the menu to the right
        /// of the clicked element.
        /// </summary>
        private void ShowContextMenuAddress(object sender)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            AddressForContactEditor address = frameworkElement != null
                                              ? (AddressForContactEditor)frameworkElement.DataContext
                                              : null;

            if (frameworkElement != null)
            {
                SilverDispatcher.StartThread(() =>
                {
                    var folderSevice = new FolderServiceClient();

                    // A null lookup ends the worker with the exception below, and no menu is
                    // shown.
                    Address entity = addressServiceClient.GetByID(SilverServices.Context, address.AddressId);
                    if (entity == null)
                    {
                        throw new InvalidOperationException("Address '" + address.AddressId + "' not found.");
                    }
                    var actions = folderSevice.GetActionsForAnyEntity(SilverServices.Context, 
                        new EntityActionType[] { EntityActionType.All }, entity.GetType().FullName, address.AddressId);
                     SilverDispatcher.Send(() =>
                    {
                        if (actions == null || actions.Length == 0)
                            return;

                        var backingItems = ContextMenuItemsBuilder.BuildActions(actions ?? new BaseActionType[0],
                            entity.GetType().FullName, entity.AddressId);

                        if (backingItems == null || backingItems.Length == 0)
                            return;

                        ContextMenuView contextMenu = new ContextMenuView(backingItems)
                        {
                            Highlighted = true
                        };

                        contextMenu.AutoCloseMenu = contextMenu.AutoHideMenu = true;
                        contextMenu.ShowAtRight(frameworkElement);
                        
                    });
                });
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Provide the name of the DependencyProperty when calling this method or loss of 2-way binding updates will occur.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
