using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Flies board objects to where they are going, at a steady speed and in front of the rest,
/// and tells each when it has arrived. The level moves it on each frame.
/// </summary>
public class MasterObjectMover
{
    const float k_speed   = 8f;
    const float k_flightZ = -1f;

    class Flight
    {
        public DrawnObject m_object;
        public Vector3     m_to;
        public Action      m_onArrive;
    }

    static MasterObjectMover s_instance;

    public static MasterObjectMover Instance {
        get {
            if( s_instance == null ) { s_instance = new MasterObjectMover(); }
            return s_instance;
        }
    }

    List<Flight> m_flights = new List<Flight>();

    /// <summary>
    /// Sends the object to a point, replacing any flight it was on.
    /// </summary>
    public void Move( DrawnObject drawn, Vector3 to, Action onArrive )
    {
        m_flights.RemoveAll( flight => flight.m_object == drawn );
        m_flights.Add( new Flight { m_object = drawn, m_to = new Vector3( to.x, to.y, k_flightZ ), m_onArrive = onArrive } );
    }

    public bool IsMoving( DrawnObject drawn )
    {
        return m_flights.Exists( flight => flight.m_object == drawn );
    }

    public void Update( float deltaTime )
    {
        foreach( Flight flight in m_flights.ToArray() ) {
            if( flight.m_object == null ) {
                m_flights.Remove( flight );
                continue;
            }
            Transform moved = flight.m_object.transform;
            moved.position = Vector3.MoveTowards( new Vector3( moved.position.x, moved.position.y, k_flightZ ), flight.m_to, k_speed * deltaTime );
            if( moved.position == flight.m_to ) {
                m_flights.Remove( flight );
                if( flight.m_onArrive != null ) { flight.m_onArrive(); }
            }
        }
    }

    /// <summary>
    /// The objects in flight belonged to the scene left behind.
    /// </summary>
    public void SceneChangeCleanup()
    {
        m_flights.Clear();
    }
}
