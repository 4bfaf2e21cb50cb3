/*
 * Base for timed selection actions: StartAction or RestartSelection stamps the current time, and
 * TimerHasFinish turns true once more than m_SelectionDuration seconds (1.5 by default) have
 * passed.
 */
using UnityEngine;




public class ActCbSelectBase : ActionBase{

 
    protected float m_StartTime = 0;
    protected float m_SelectionDuration = 1.5f;


    public ActCbSelectBase():base(){ }
    
    public void SetStartTime( float _time) { m_StartTime = _time; }
    public float GetStartTime() { return m_StartTime; }

    public override void StartAction () {

        // alloues current time value
        m_StartTime = Time.time;
    } 

    public virtual void RestartSelection() {
        m_StartTime = Time.time;
    }


    public bool TimerHasFinish() {
        return Time.time - m_StartTime > m_SelectionDuration;    
    }
};
