/*
 * Keeps named stat values in memory and notifies listeners registered per key. TrackStat appends a
 * callback without firing it, and Update or Increment store a value and then synchronously invoke
 * that key's callbacks in registration order with the key and new value. Null or empty keys and
 * null callbacks are ignored.
 */
using BrataRen.Framework.Services;
using BrataRen.MergeDragons.BrataRen.Game.Version;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class StatsManager : IStatsManager, IProvider
    {
        private readonly Dictionary<string, object>  statMap      = new Dictionary<string, object>();
        private readonly Dictionary<string,List<Action<string, object>>> callbackMap = new Dictionary<string, List<Action<string, object>>>();

        #region IService interface
        /// <summary>
        /// The same callback registered twice is stored twice and runs twice on each change.
        /// </summary>
        public void TrackStat(string i_statKey, Action<string, object> i_callback)
        {
            if( string.IsNullOrEmpty(i_statKey) ) return;
            if( i_callback == null ) return;

            List<Action<string, object>> actions = null;
            if( !callbackMap.ContainsKey(i_statKey) )
            {
                actions = new List<Action<string, object>>();
                callbackMap[i_statKey] = actions;
            }
            else
            {
                actions = callbackMap[i_statKey];
            }

            actions.Add( i_callback );
        }

        public void Update( string i_statKey, object i_value )
        {
            Debug.Log( "Update 001" );
            if( string.IsNullOrEmpty(i_statKey) ) return;
            // Any object may be stored, which replaces the old value even if it had another type.
            statMap[i_statKey] = i_value;
            Debug.Log( "Update 002" );
            triggerCallbacks( i_statKey );
        }

        public void Increment(string i_statKey, int i_incrementValue)
        {
            if( string.IsNullOrEmpty(i_statKey) ) return;
            int value = 0;
            if ( statMap.ContainsKey(i_statKey) )
            {
                // The stored value must be a boxed int; a value of another type put there by
                // Update makes this cast throw InvalidCastException.
                value = (int)statMap[i_statKey];
            }

            // A missing key starts at zero: two calls of Increment("x", 3) store 3 and then 6, and
            // each call notifies listeners.
            value += i_incrementValue;
            statMap[i_statKey] = value;
            triggerCallbacks( i_statKey );
        }

        private void triggerCallbacks( string i_statKey )
        {
            Debug.Log( "triggerCallbacks 001" );
            if( !callbackMap.ContainsKey(i_statKey) ) return;
            Debug.Log( "triggerCallbacks 002" );
            var callbacks = callbackMap[ i_statKey ];
            foreach ( var callback in callbacks )
            {
                Debug.Log( "triggerCallbacks 003" );
                // The value is read from the map at each invocation, so a callback that changes
                // this stat alters what later callbacks in the same loop receive.
                callback.Invoke( i_statKey, statMap[i_statKey] );
            }
        }
        #endregion

        #region IProvider interface

        public void Awake(){}
        public void Start(){}
        public void Destroy(){}
        #endregion
    }
}
