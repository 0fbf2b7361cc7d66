/*
 * Controller for torque and pressure profile trend widgets that starts or stops one configured
 * device subscription at a time, chosen by its position in the inherited _Subscriptions list.
 * Subscribe applies an OR-separated feature condition before hooking the event handler and
 * starting the subscription, while UnSubscribe detaches it and removes it from the device. With
 * auto-stop after one complete read, the handler unsubscribes the sender after each event and
 * marks subscriptions already updated once as inactive. The many public flags and counters are
 * plain properties that raise no change notifications.
 */
using System;
using DPI.Client;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using PRINENOR.Controls.Events;
using System.Linq;

namespace PRINENOR.Controls
{
    public class VATorqueProfileWidgetController : WidgetController
    {
        /// <summary>
        /// Both stay null when the device has no Unity container, so the update event is checked
        /// for null before publishing.
        /// </summary>
        private IEventAggregator _EventAggregator;
        private UpdateControlEvent _UpdateControlEvent;

        private bool _IsPSTPressureProfile;
        public bool IsPSTPressureProfile
        {
            get { return _IsPSTPressureProfile; }
            set { _IsPSTPressureProfile = value; }
        }
        private bool _IsPSTArchivePressureProfile;
        public bool IsPSTArchivePressureProfile
        {
            get { return _IsPSTArchivePressureProfile; }
            set { _IsPSTArchivePressureProfile = value; }
        }
        private bool _IsArchiveProfileType;
        public bool IsArchiveProfileType
        {
            get { return _IsArchiveProfileType; }
            set { _IsArchiveProfileType = value; }
        }
        private bool _IsProfileType;
        public bool IsProfileType
        {
            get { return _IsProfileType; }
            set { _IsProfileType = value; }
        }
        private bool _IsMaxProfileType;
        public bool IsMaxProfileType
        {
            get { return _IsMaxProfileType; }
            set { _IsMaxProfileType = value; }
        }
        private bool _IsPSTTorqueProfile;
        public bool IsPSTTorqueProfile
        {
            get { return _IsPSTTorqueProfile; }
            set { _IsPSTTorqueProfile = value; }
        }

        private bool _IsEFSCurve;
        public bool IsEFSCurve
        {
            get { return _IsEFSCurve; }
            set { _IsEFSCurve = value; }
        }
        private bool _IsEFSReferenceCurve;
        public bool IsEFSReferenceCurve
        {
            get { return _IsEFSReferenceCurve; }
            set { _IsEFSReferenceCurve = value; }
        }
        private bool _IsPSTArchiveTorqueProfile;
        public bool IsPSTArchiveTorqueProfile
        {
            get { return _IsPSTArchiveTorqueProfile; }
            set { _IsPSTArchiveTorqueProfile = value; }
        }
        private bool _IsFSTTorqueProfile;
        public bool IsFSTTorqueProfile
        {
            get { return _IsFSTTorqueProfile; }
            set { _IsFSTTorqueProfile = value; }
        }
        private bool _IsFSTArchiveTorqueProfile;
        public bool IsFSTArchiveTorqueProfile
        {
            get { return _IsFSTArchiveTorqueProfile; }
            set { _IsFSTArchiveTorqueProfile = value; }
        }
        private bool _IsTorqueProfile;
        public bool IsTorqueProfile
        {
            get { return _IsTorqueProfile; }
            set { _IsTorqueProfile = value; }
        }
        private bool _IsReferenceTorqueProfile;
        public bool IsReferenceTorqueProfile
        {
            get { return _IsReferenceTorqueProfile; }
            set { _IsReferenceTorqueProfile = value; }
        }
        private bool _IsPSTReferenceCurve;
        public bool IsPSTReferenceCurve
        {
            get { return _IsPSTReferenceCurve; }
            set { _IsPSTReferenceCurve = value; }
        }
        private bool _IsTorqueCurve;
        public bool IsTorqueCurve
        {
            get { return _IsTorqueCurve; }
            set { _IsTorqueCurve = value; }
        }
        private bool _IsReferenceTorqueCurve;
        public bool IsReferenceTorqueCurve
        {
            get { return _IsReferenceTorqueCurve; }
            set { _IsReferenceTorqueCurve = value; }
        }
        private int _ProfileType;
        public int ProfileType
        {
            get { return _ProfileType; }
            set { _ProfileType = value; }
        }
        private bool _IsDataset;
        public bool IsDataset
        {
            get { return _IsDataset; }
            set { _IsDataset = value; }
        }
        private int _DataPointsCount;
        public int DataPointsCount
        {
            get { return _DataPointsCount; }
            set { _DataPointsCount = value; }
        }
        private bool _IsSelfCalibrationPressureProfile;
        public bool IsSelfCalibrationPressureProfile
        {
            get { return _IsSelfCalibrationPressureProfile; }
            set { _IsSelfCalibrationPressureProfile = value; }
        }


        public VATorqueProfileWidgetController(IDevice context)
            : base(context)
        {
            // Unlike the static widget controller, this one always makes itself the device's
            // controller, whatever the window name. The context must be a DeviceUI.
            DeviceUI deviceUI = context as DeviceUI;
            deviceUI.Controller = this;
            if (deviceUI.UnityContainer != null)
            {
                _EventAggregator = deviceUI.UnityContainer.Resolve<IEventAggregator>();
            }
            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }
        }

        public void Subscribe(int collectionIndex)
        {
            // The upper bound admits collectionIndex equal to Count; that index matches no
            // element, so the call does nothing. CanSubscribe is checked after the bounds and can
            // stop the whole call.
            if (_Subscriptions != null && collectionIndex >= 0 && collectionIndex <= _Subscriptions.Count())
            {
                if (!CanSubscribe())
                    return;
                bool isData;
                int count = 0;
                foreach (IDeviceDataSubscription subscriber in _Subscriptions)
                {
                    // isData is reset for each subscription and becomes true when it has no
                    // IncludeIf or when any of its conditions matches.
                    isData = false;
                    if (String.IsNullOrEmpty(subscriber.IncludeIf))
                    {
                        isData = true;
                    }
                    else
                    {
                        // IncludeIf is split on the literal text OR and each piece is trimmed: "A
                        // OR B" gives "A" and "B", and one matching piece is enough.
                        foreach (string item in subscriber.IncludeIf.Split(new string[] { "OR" }, StringSplitOptions.None).Select(item => item.Trim()).ToList())
                        {
                            if (Device.IsFeatureSetMatch(item))
                            {
                                isData = true;
                                break;
                            }
                        }
                    }

                    // count advances for every subscription, included or not, so the index counts
                    // positions in the list. If the subscription at that position fails its
                    // condition, nothing is subscribed.
                    if (count == collectionIndex && subscriber != null && isData)
                    {
                        // The handler is attached before the device receives the subscription and
                        // before Subscribe starts it, so events raised once it runs reach the
                        // handler.
                        subscriber.DeviceSubscriptionEvent += new DeviceSubscriptionEventDelegate(Subscription_DeviceSubscriptionEvent);
                        Device.AddSubscription(subscriber);
                        subscriber.Subscribe();
                        break;
                    }
                    count++;
                }
            }
        }
        public void UnSubscribe(int collectionIndex)
        {
            if (_Subscriptions != null && collectionIndex >= 0 && collectionIndex <= _Subscriptions.Count())
            {
                if (!CanSubscribe())
                    return;
                int count = 0;
                foreach (IDeviceDataSubscription subscriber in _Subscriptions)
                {
                    // There is no IncludeIf check here: the subscription at the index is detached
                    // whatever its condition. It is removed from the device, but its own
                    // Unsubscribe is not called on this path.
                    if (count == collectionIndex && subscriber != null)
                    {
                        // A new delegate for the same method and instance removes the one attached
                        // in Subscribe.
                        subscriber.DeviceSubscriptionEvent -= new DeviceSubscriptionEventDelegate(Subscription_DeviceSubscriptionEvent);
                        Device.RemoveSubscription(subscriber);
                        break;
                    }
                    count++;
                }
            }
        }


        protected override void Subscription_DeviceSubscriptionEvent(object sender, SubscriptionEvent eventArgs)
        {
            // The base handling runs first, so the data is delivered before any auto-stop logic.
            base.Subscription_DeviceSubscriptionEvent(sender, eventArgs);
            //Implemented for Torque profile and reference profile trend page.
            //For charcterization Trend data to be updated only once on the UI.
            //After the data update is complete then stop the subscription.
            if (IsAutoStopAfterOneCompleRead)
            {
                IDeviceDataSubscription completedSubscription = sender as IDeviceDataSubscription;
                if (completedSubscription != null)
                {
                    // The lookup is by name and takes the first match, so subscriptions sharing a
                    // name all resolve to the first one.
                    if (_Subscriptions.Where(S => S.Name == completedSubscription.Name).FirstOrDefault() != null)
                    {
                        // Only a subscription already updated once is marked inactive; one still
                        // waiting keeps its IsActive value.
                        if (_Subscriptions.Where(S => S.Name == completedSubscription.Name).FirstOrDefault().IsUpdatedOnce)
                        {
                            _Subscriptions.Where(S => S.Name == completedSubscription.Name).FirstOrDefault().IsActive = false;
                        }
                    }

                    // The sender is unsubscribed on every event while auto-stop is on, whether or
                    // not it was marked inactive just above.
                    completedSubscription.Unsubscribe();

                    // Once no subscription in the list is active, further subscribing is blocked
                    // and the screen is told that reading is complete. Telling the screen needs the
                    // update event, which exists only when an event aggregator was resolved.
                    if (_Subscriptions.Where(S => S.IsActive).FirstOrDefault() == null)
                    {
                        IsSubscribable = false;
                        if (_UpdateControlEvent != null)
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnSubscribtionEvent" });
                    }
                }
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            // When disposing, the references to the event and the aggregator are dropped before
            // the base class disposes.
            if (isDisposable)
            {
                _UpdateControlEvent = null;
                _EventAggregator = null;
            }
            base.Dispose(isDisposable);
        }

    }
}
