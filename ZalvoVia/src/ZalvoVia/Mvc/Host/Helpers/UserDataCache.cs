/*
 * Keeps values for running forms in a cache whose entries are time-bound to one hour, keyed by
 * flow tracking id, then form id, then key. When GetValue or ContainsKey finds no entry for a
 * flow, it first loads the form definition from configuration storage. This loading clears that
 * form's values and stores a BaseFormRunSurface built from the form. SetValue creates any missing
 * levels and writes the outer dictionary back to the cache, which stores it again.
 */
using System;
using System.Collections.Generic;
using TorveNor;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.Design.ConfigurationStorage;
using ZalvoVia.Security;


namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class UserDataCache
    {
        /// <summary>
        /// The time span to store sessions, set to 1 h as that seems long enough for one user to visit many pages / stay away for lunch
        /// </summary>
        private static readonly TimeBoundCache<string, Dictionary<string , Dictionary< string , object >>> DesignerObjectDictionary = new TimeBoundCache<string , Dictionary<string , Dictionary< string , object>>>( TimeSpan.FromHours( 1 ) , TimeSpan.FromHours( 1 ) );

        /// <summary>
        /// Guards reads and writes of the nested dictionaries, which are plain dictionaries shared
        /// across callers.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Returns default(T) when the form or key is absent. The stored value is cast directly, so
        /// a value of another type throws instead of returning the default.
        /// </summary>
        public static T GetValue<T>( string flowTrackingId , string formId , string key )
        {
            if( string.IsNullOrWhiteSpace( flowTrackingId ) )
                throw new ArgumentNullException( "flowTrackingId" );
            if( string.IsNullOrWhiteSpace( formId ) )
                throw new ArgumentNullException( "formId" );
            if ( string.IsNullOrWhiteSpace( key ) )
                throw new ArgumentNullException( "key" );

            // If the flow has no entry, the form is loaded and seeded first. That is why a first
            // read of "BaseFormRunSurface" finds a value.
            var outerDictionary = DesignerObjectDictionary[flowTrackingId] ?? FillFormCacheAndGetDictonary(flowTrackingId, formId);

            lock( SyncRoot )
            {
                if( !outerDictionary.ContainsKey( formId ) )
                {
                    return default( T );
                }

                Dictionary<string , object> innerDictionary = outerDictionary[ formId ];

                return innerDictionary != null && innerDictionary.ContainsKey( key ) ? ( T )innerDictionary[ key ] : default( T );
            }

        }

        /// <summary>
        /// Resets the form's cached values and deserializes its view model. The model is wrapped in
        /// a BaseFormRunSurface and stored under "BaseFormRunSurface", and the view model is
        /// returned to the caller.
        /// </summary>
        public static SilverlightPageViewModel FillFormCacheAndGetModel( string flowTrackingId , string formId )
        {
            if( string.IsNullOrWhiteSpace( flowTrackingId ) )
                throw new ArgumentNullException( "flowTrackingId" );
            if( string.IsNullOrWhiteSpace( formId ) )
                throw new ArgumentNullException( "formId" );

            // Clear empties the form's existing values but keeps the form entry. SetValue then
            // adds the surface to that same inner dictionary.
            Clear( flowTrackingId , formId );
            var viewModel  = GetModelValue( formId );
            
            SetValue( flowTrackingId , formId , "BaseFormRunSurface", new BaseFormRunSurface(viewModel) );// Automatically add the "form surface" only when we set the form id.

            return viewModel;
        }

        /// <summary>
        /// Fills the cache for the flow and then reads the flow's dictionary back from the cache.
        /// </summary>
        private static Dictionary<string , Dictionary<string , object>> FillFormCacheAndGetDictonary(string flowTrackingId, string formId )
        {
            FillFormCacheAndGetModel( flowTrackingId , formId );
            
            return DesignerObjectDictionary[flowTrackingId];
        }

        /// <summary>
        /// Reads the form's stored configuration bytes for the current user and deserializes them
        /// into a new view model. Nothing is cached by this method.
        /// </summary>
        public static SilverlightPageViewModel GetModelValue( string formId )
        {
            var viewModel = new SilverlightPageViewModel();
            byte[] graphData = ServiceHolder.ConfigurationStorageService.GetConfigurationData(ContextHolder.GetCurrentUserContext(), formId );
            ObjectGraphSerializer.Deserialize<SilverlightPageViewModel>( graphData , viewModel );

            return viewModel;
        }

        public static void SetValue( string flowTrackingId , string formId , string key , object value )
        {
            if( string.IsNullOrWhiteSpace( flowTrackingId ) )
                throw new ArgumentNullException( "flowTrackingId" );
            if( string.IsNullOrWhiteSpace( formId ) )
                throw new ArgumentNullException( "formId" );
            if( string.IsNullOrWhiteSpace( key ) )
                throw new ArgumentNullException( "key" );

            lock( SyncRoot )
            {
                var outerDictionary = DesignerObjectDictionary[flowTrackingId];

                // For a flow with no entry, the whole structure is created with just this form and
                // this key.
                if( outerDictionary == null )
                {
                    //Create Dictionary
                    outerDictionary = new Dictionary<string , Dictionary<string , object>>{{ formId , new Dictionary<string , object>{{ key , value }}}};
                }
                else //Exists
                {
                    // An existing key is overwritten, so setting a key twice keeps the last value.
                    if( outerDictionary.ContainsKey( formId ) )
                    {
                        Dictionary<string , object> innerDictionary = outerDictionary[ formId ];
                        if( innerDictionary.ContainsKey( key ) )
                            innerDictionary[ key ] = value;
                        else
                            innerDictionary.Add( key , value );
                    }
                    else
                    {
                        outerDictionary.Add( formId , new Dictionary<string , object>{{ key , value }} );
                    }
                }
                // The outer dictionary is stored again even when only its contents changed.
                DesignerObjectDictionary[ flowTrackingId ] = outerDictionary;
            }
        }

        /// <summary>
        /// Like GetValue, this loads and seeds the form when the flow is not cached, so it returns
        /// true for "BaseFormRunSurface" on a fresh flow.
        /// </summary>
        public static bool ContainsKey( string flowTrackingId , string formId , string key )
        {
            if( string.IsNullOrWhiteSpace( flowTrackingId ) )
                throw new ArgumentNullException( "flowTrackingId" );
            if( string.IsNullOrWhiteSpace( formId ) )
                throw new ArgumentNullException( "formId" );
            if( string.IsNullOrWhiteSpace( key ) )
                throw new ArgumentNullException( "key" );

            var outerDictionary = DesignerObjectDictionary[flowTrackingId] ?? FillFormCacheAndGetDictonary(flowTrackingId, formId);

            lock( SyncRoot )
            {
                if( outerDictionary != null && outerDictionary.ContainsKey( formId ) )
                {
                    var innerDictionary = outerDictionary[ formId ];
                    return innerDictionary.ContainsKey( key );
                }
                return false;
            }
        }

        /// <summary>
        /// Empties one form's values without removing the form or the flow from the cache. A
        /// missing flow or form is ignored.
        /// </summary>
        public static void Clear( string flowTrackingId , string formId )
        {
            if( string.IsNullOrWhiteSpace( flowTrackingId ) )
                throw new ArgumentNullException( "flowTrackingId" );
            if( string.IsNullOrWhiteSpace( formId ) )
                throw new ArgumentNullException( "formId" );


            var outerDictionary = DesignerObjectDictionary[flowTrackingId];
            lock( SyncRoot )
            {
                if( outerDictionary == null || !outerDictionary.ContainsKey( formId ) )
                    return;

                var innerDictionary = outerDictionary[ formId ];
                if( innerDictionary != null )
                    innerDictionary.Clear();
            }
        }
    }
}
