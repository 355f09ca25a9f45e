/*
 * Holds the tournament settings that a ScriptableObject asset registers as a service: a list of
 * tag entries, a default tournament configuration and a list of per-tournament configurations.
 * AllowedTags filters the tag entries down to the enabled ones. GetConfig looks a configuration up
 * by its ID and builds a placeholder entry when none matches.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.Serialization;

namespace Sticky.Utils.Weave
{
    /// <summary>
    /// One tournament's settings: a config ID, an image and a title, set in the inspector or
    /// through the constructor.
    /// </summary>
    [Serializable]
    public class TournamentConfigData
    {
        [SerializeField, FormerlySerializedAs( "tournamentId" ), ConstantTag( typeof( string ), typeof( TournamentConfigID ) )]         protected string       tournamentConfigID = null;
        [SerializeField]                                                                                               protected Sprite       image              = null;
        [SerializeField]                                                                                               protected SerializedString title              = null;

        /// <summary>
        /// Builds an entry in code with an unlocalized title. The config ID stays null, so
        /// TournamentConfigID is null on objects made this way.
        /// </summary>
        public TournamentConfigData( string title, Sprite image )
        {
            this.title      = SerializedString.CreateUnlocalized( title, StringItem.Effect.NoEffect );
            this.image      = image;
        }

        public string TournamentConfigID
        {
            get { return tournamentConfigID; }
        }

        public Sprite Image
        {
            get { return image; }
        }

        public SerializedString Title
        {
            get { return title; }
        }
    }

    public class ConfigDataTournaments :
        ScriptableObject,
        IService
    {
        /// <summary>
        /// Inspector row pairing a tag with a switch, so a tag can be turned off without deleting
        /// it.
        /// </summary>
        [Serializable]
        private class AllowedTag
        {
            [SerializeField]    private bool        isEnabled       = false;
            [SerializeField]    private string      tag             = null;

            public bool IsEnabled
            {
                get { return isEnabled; }
            }

            public string Tag
            {
                get { return tag; }
            }
        }
        [SerializeField]    AllowedTag[]        allowedTags         = null;
        
        [SerializeField] private TournamentConfigData       defaultConfig               = null;
        [SerializeField] private TournamentConfigData[]     tournamentConfigurationList = null;

        /// <summary>
        /// Builds a new array on every read, holding only enabled tags in their serialized order.
        /// Duplicates are kept. Needs allowedTags to be assigned.
        /// </summary>
        public string[] AllowedTags
        {
            get
            {
                List<string>        list        = new List<string>();
                foreach( AllowedTag allowedTag in allowedTags ) {
                    if( allowedTag.IsEnabled ) {
                        list.Add( allowedTag.Tag );
                    }
                }
                return list.ToArray();
            }
        }

        public TournamentConfigData GetDefaultConfig()
        {
            return defaultConfig;
        }

        /// <summary>
        /// Linear search that returns the first entry whose ID equals the argument with string ==.
        /// A null argument matches an entry whose ID is null.
        /// </summary>
        public TournamentConfigData GetConfig( string tournamentConfigID )
        {
            foreach( TournamentConfigData config in tournamentConfigurationList ) {
                if( config.TournamentConfigID == tournamentConfigID ) {
                    return config;
                }
            }
            // When nothing matches, the caller still gets an object: its title is the requested
            // ID, its image is null and its own ID is null. For example, GetConfig("cup") with no
            // "cup" entry yields a title of "cup". This is not the default config.
            return new TournamentConfigData( tournamentConfigID, null );
        }
    }
}
