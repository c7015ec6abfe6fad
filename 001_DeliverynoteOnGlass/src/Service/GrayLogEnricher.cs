/*
 * Serilog enricher that stamps every log event with system, version, user and device details, read
 * at the moment the event is written. Because nothing is cached, values such as the logged-in
 * email follow login and logout. When no system id or user is available, fixed fallback texts are
 * written instead.
 */
using System;
using Serilog.Core;
using Serilog.Events;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Service
{
    public class GrayLogEnricher : ILogEventEnricher
    {
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            string systemId = App.SystemId ?? "If you see this, the systemId was not generated on startup";
            string email = App.LoginManager?.LogedInUser?.Email ?? "Not logged in";
            // Produces, for version 1.4 and build 27, the text "Version 1.4-27".
            string version = "Version " + VersionTracking.CurrentVersion + "-" + VersionTracking.CurrentBuild;
            // AddPropertyIfAbsent leaves any property of the same name already on the event
            // untouched.
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("SystemType", "DeliveryNoteApp"));
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("SystemId", systemId));
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("Version", version));
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("UserEmail", email));
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("OsVersion", DeviceInfo.VersionString));
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("Model", DeviceInfo.Model));
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("MainDisplayInfo", DeviceDisplay.MainDisplayInfo));
        }
    }
}
