/*
 * Tweens a MonoBehaviour's transform position, scale or rotation, or a plain float handed to a
 * callback, by running one Unity coroutine per animation on the calling behaviour. Each public
 * starter takes the next value of a shared counter as the animation's id, starts the matching
 * coroutine and returns that id. Every coroutine waits out an optional delay, then each frame
 * advances its elapsed time, turns it into a 0..1 progress with loop or ping-pong handling, maps
 * that through the curve picked from the Ease value and writes the result. StopAnimation queues an
 * id in a shared list, and each coroutine polls that list through ShouldStop after every yielded
 * frame, ending itself when it finds its own id.
 */
using System;
using Float = System.Single;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Color = UnityEngine.Color;
using Object = UnityEngine.Object;

/// <summary>
/// The static fields below are shared by all animations without locking; the coroutines that read
/// and change them are resumed by Unity on its main thread.
/// </summary>
public static class MyTween {
    /// <summary>
    /// Local makes the move and rotate tweens use localPosition and localRotation, Global makes
    /// them use position and rotation; scale tweens always use localScale and take no coordinate
    /// system.
    /// </summary>
    public enum CoordinateSystem : byte {
        Local,
        Global
    }
    /// <summary>
    /// Picks the curve; GetFloatEasingFunction and GetVector3EasingFunction map each member to a
    /// function with the same (start, end, progress) shape, where progress runs from 0 to 1.
    /// </summary>
    public enum Ease : byte {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
        spring,
        easeInBounce,
        easeOutBounce,
        easeInOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic
    }
    /// <summary>
    /// none plays one forward pass; loop jumps back to the start each time the end is passed and
    /// counts down numOfLoops per pass; pingPong runs forward then backward and counts down once
    /// per full round trip.
    /// </summary>
    public enum Loop : byte {
        none,
        loop,
        pingPong
    }
    
    /// <summary>
    /// Names the single axis that the component tweens read and write.
    /// </summary>
    private enum VectorComponent : byte {
        x,y,z
    }
    /// <summary>
    /// Shared curve signature: returns the value for a progress between 0 and 1, giving start at 0
    /// and end at 1 for most curves; the expo and back curves note where they differ.
    /// </summary>
    private delegate Float FloatEasingFunction(Float start, Float end, Float value);
    private delegate Vector3 Vector3EasingFunction(Vector3 start, Vector3 end, Float value);

    /// <summary>
    /// Last id handed out; the starters pre-increment it, so the first animation gets 1.
    /// </summary>
    private static int _nextAnimationId;
    /// <summary>
    /// Pending stop requests. Each entry is removed by the first ShouldStop call for its id; the
    /// same id can appear more than once if StopAnimation is called repeatedly, and each entry is
    /// consumed separately.
    /// </summary>
    private static List<int> _stopAnimationList = new List<int>();
    
    
    #region internal methods
    
    /// <summary>
    /// Returns the time that passed for one tween since its previous call. In real-time mode it
    /// measures the unscaled clock against lastRealTime and moves lastRealTime forward, so each
    /// coroutine keeps its own reference; otherwise it returns Unity's scaled frame delta and
    /// leaves lastRealTime untouched.
    /// </summary>
    private static Float GetDeltaTime(bool useRealTime, ref Float lastRealTime) {
        Float deltaTime;
        if(useRealTime) {
            // Example: lastRealTime 10.0 and a clock of 10.25 give 0.25, and lastRealTime becomes
            // 10.25 for the next frame.
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            lastRealTime = Time.realtimeSinceStartup;
        }
        else {
            // Time.deltaTime follows Time.timeScale, so with timeScale 0 a game-time tween and its
            // delay make no progress, while a real-time tween keeps running.
            deltaTime = Time.deltaTime;
        }

        return deltaTime;
    }
    
    #endregion
    
    #region helper methods
    
        /// <summary>
        /// Asks the animation with this id to stop; the running coroutine sees the request after
        /// its next yielded frame. Nothing is queued while this behaviour's GameObject is inactive
        /// in the hierarchy, since Unity cannot start the cleanup coroutine on it then.
        /// </summary>
        public static void StopAnimation(this MonoBehaviour mb, int animationId) {
        if(!mb.gameObject.activeInHierarchy) {
            return;
        }
        
        _stopAnimationList.Add(animationId);
        // Runs on the behaviour that asked for the stop, which need not be the one running the
        // animation; one frame later it removes the id if it is still queued, so a request for an
        // id that no coroutine polls does not stay in the list.
        mb.StartCoroutine(ClearJustInCaseAnimDidNotExist(animationId));
    }

    /// <summary>
    /// Waits a single frame, then consumes one queued entry for the id and discards the result.
    /// </summary>
    private static IEnumerator ClearJustInCaseAnimDidNotExist(int animationId) {
        yield return null;
        
        ShouldStop(animationId);
    }

    /// <summary>
    /// Reports whether a stop was requested for this id and, if so, removes that one request, so
    /// each request is honored once. The scan is linear in the number of pending requests and stops
    /// at the first match.
    /// </summary>
    public static bool ShouldStop(int id) {
        for(int i = 0; i < _stopAnimationList.Count; i++) {
            if(_stopAnimationList[i] == id) {
                _stopAnimationList.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    #endregion
    
    #region MoveTo
    
    #region MoveFrom
    
    /// <summary>
    /// Snaps the transform to moveFrom at once, without waiting for the delay, and tweens it back
    /// to where it was at call time. For example an object at (0,5,0) called with (0,0,0) appears
    /// at the origin immediately and eases up to (0,5,0).
    /// </summary>
    public static int MoveFrom(
            this MonoBehaviour mb,
            Vector3 moveFrom,
            Float time,
            Float delay = 0.0f,
            CoordinateSystem coordinateSystem = CoordinateSystem.Global,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false
        ) {
        var transform = mb.transform; //cache transform

        Vector3 moveTo;
        // The stored target and the snap use the same space as the tween, so a Local call records
        // and later restores localPosition.
        if(coordinateSystem == CoordinateSystem.Global) {
            moveTo = transform.position;
            transform.position = moveFrom;
        }
        else {
            moveTo = transform.localPosition;
            transform.localPosition = moveFrom;

        }

        // The coroutine runs up to its first yield inside StartCoroutine, so with no delay the
        // first eased frame is written before this method returns.
        mb.StartCoroutine(MoveToCoroutine(++_nextAnimationId, transform, moveTo, time, delay, coordinateSystem, ease, OnComplete, loop, numOfLoops, useRealTime));

        // This is the id the coroutine above was given; pass it to StopAnimation to end the tween.
        return _nextAnimationId;
    }
    
    #endregion
    
    /// <summary>
    /// Tweens the position to pos in the chosen space; the start point is wherever the object is
    /// when the delay ends, not when this is called.
    /// </summary>
    public static int MoveTo(
            this MonoBehaviour mb,
            Vector3 pos,
            Float time,
            Float delay = 0.0f,
            CoordinateSystem coordinateSystem = CoordinateSystem.Global,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false
        ) {
        mb.StartCoroutine(MoveToCoroutine(++_nextAnimationId, mb.transform, pos, time, delay, coordinateSystem, ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }
    
    /// <summary>
    /// Tweens only the x axis of the position; y and z are re-read from the transform every frame,
    /// so other code or another tween can move them at the same time.
    /// </summary>
    public static int MoveXTo(
            this MonoBehaviour mb,
            Float x,
            Float time,
            Float delay = 0.0f,
            CoordinateSystem coordinateSystem = CoordinateSystem.Global,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false

        ) {

        mb.StartCoroutine(MoveComponentToCoroutine(++_nextAnimationId, mb.transform, x, VectorComponent.x, time, delay, coordinateSystem,
                ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }

    /// <summary>
    /// Y-axis counterpart of MoveXTo, passing VectorComponent.y to the same coroutine.
    /// </summary>
    public static int MoveYTo(
            this MonoBehaviour mb,
            Float y,
            Float time,
            Float delay = 0.0f,
            CoordinateSystem coordinateSystem = CoordinateSystem.Global,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false
        ) {
        mb.StartCoroutine(MoveComponentToCoroutine(++_nextAnimationId, mb.transform, y, VectorComponent.y, time, delay, coordinateSystem,
                ease, OnComplete, loop, numOfLoops, useRealTime));
                
        return _nextAnimationId;
    }
    
    /// <summary>
    /// Z-axis counterpart of MoveXTo, passing VectorComponent.z to the same coroutine.
    /// </summary>
    public static int MoveZTo(
            this MonoBehaviour mb,
            Float z,
            Float time,
            Float delay = 0.0f,
            CoordinateSystem coordinateSystem = CoordinateSystem.Global,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false
        ) {
        mb.StartCoroutine(MoveComponentToCoroutine(++_nextAnimationId, mb.transform, z, VectorComponent.z, time, delay, coordinateSystem,
                ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }
    
    /// <summary>
    /// Turns the offset into an absolute target by adding the position at call time, then runs the
    /// same coroutine as MoveTo. The start is read only after the delay, so the end stays fixed
    /// even if the object moves meanwhile; from (1,0,0) with offset (0,2,0) the target is (1,2,0).
    /// </summary>
    public static int MoveBy(
            this MonoBehaviour mb,
            Vector3 pos,
            Float time,
            Float delay = 0.0f,
            CoordinateSystem coordinateSystem = CoordinateSystem.Global,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false
        ) {
        var transform = mb.transform; //cache transform
        if(coordinateSystem == CoordinateSystem.Local) {
            pos += transform.localPosition;
        }
        else {
            pos += transform.position;
        }

        mb.StartCoroutine(MoveToCoroutine(++_nextAnimationId, transform, pos, time, delay, coordinateSystem, ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }
    
    #region internal methods
    
    /// <summary>
    /// Drives one position tween: after the delay it samples the start, then each frame advances
    /// elapsed time, converts it to progress, eases between start and endPos, writes the result and
    /// yields. It ends when playing turns false or its id is found in the stop list, and OnComplete
    /// runs only in the first case.
    /// </summary>
    private static IEnumerator MoveToCoroutine(
            int id,
            Transform transform,
            Vector3 endPos,
            Float time,
            Float delay,
            CoordinateSystem coordinateSystem,
            Ease ease,
            Action OnComplete,
            Loop loop,
            int numOfLoops,
            bool useRealTime
        ) {
        // The delay is counted frame by frame on the tween's own clock (real time when useRealTime
        // is set), and a stop during it ends the tween.
        Float lastRealTime = Time.realtimeSinceStartup;
        // waited begins at 0 and time is added only after each yielded frame, so a delay of 0.5
        // with 0.2-second frames yields three times (at 0, 0.2 and 0.4) and leaves once waited
        // reaches 0.6; a delay of 0 never enters the loop.
        for(Float waited = 0.0f; waited < delay; waited += GetDeltaTime(useRealTime, ref lastRealTime)) {
            yield return null;
            if(ShouldStop(id)) {
                yield break;
            }
        }

        // timeSoFar is elapsed time inside the current pass; percentage is timeSoFar / time, and
        // the branches below keep it within 0 to 1.
        Float timeSoFar = 0.0f;
        Float percentage = 0.0f;

        // Sampled after the delay, so the tween begins from wherever the object is then, including
        // moves made by other code during the wait.
        Vector3 startPos = coordinateSystem == CoordinateSystem.Local ? transform.localPosition : transform.position;

        //calculating easing
        bool reverse = false;

        // reverse is true during the backward half of a ping-pong; playing turns false on the
        // frame that writes the final value.
        bool playing = true;

        // Restarts the real-time reference as the main loop begins, so the first frame's delta
        // counts only time from this point.
        lastRealTime = Time.realtimeSinceStartup;
        
        while(playing) {
            //calculate percentage
            if(reverse) {
                // Backward half of a ping-pong: the frame delta is subtracted, so progress falls
                // from 1 toward 0.
                timeSoFar -= GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Dropping below 0 completes one round trip: time snaps to 0 so the start value is
                // written exactly, the direction flips to forward and the count drops; when it
                // reaches 0 the tween ends on the start value.
                if(percentage < 0.0f) {
                    timeSoFar = 0.0f;
                    percentage = 0.0f;
                    reverse = false;

                    numOfLoops--;
                    if(numOfLoops == 0) {
                        playing = false;
                    }
                }
            }
            else {
                timeSoFar += GetDeltaTime(useRealTime, ref lastRealTime);
                // With time 2 and a first delta of 0.5, progress becomes 0.25. With time 0 and a
                // positive delta the division gives infinity, which takes the overshoot branch on
                // the first frame.
                percentage = timeSoFar / time;

                // Passing the end is handled per loop mode; time beyond the end is dropped rather
                // than carried into the next pass.
                if(percentage > 1.0f) {
                    if(loop == Loop.loop) {
                        // Each overshoot counts one pass: with numOfLoops 3 the first two
                        // overshoots jump back to progress 0 and the third writes progress 1 and
                        // stops, so three passes play in all. The default int.MaxValue keeps it
                        // going indefinitely.
                        numOfLoops--;
                        if(numOfLoops > 0) {
                            timeSoFar = 0.0f;
                            percentage = 0.0f;
                        }
                        else {
                            percentage = 1.0f;
                            playing = false;
                        }
                    }
                    else if(loop == Loop.pingPong) {
                        // Ping-pong clamps to the end and turns around without counting; the count
                        // drops only when the backward half finishes.
                        timeSoFar = time;
                        percentage = 1.0f;
                        reverse = true;
                    }
                    else {
                        // Clamping to exactly 1 makes the last write land on the curve's end value
                        // despite the overshoot.
                        percentage = 1.0f;
                        playing = false;
                    }
                }
            }

            //calculate new position
            Vector3EasingFunction easeFunc = GetVector3EasingFunction(ease);
            // The curve is looked up from ease again each frame; the lookup gives null only for an
            // Ease value outside the declared members.
            Vector3 newPos = easeFunc.Invoke(startPos, endPos, percentage);

            //apply new position
            if(coordinateSystem == CoordinateSystem.Local) {
                transform.localPosition = newPos;
            }
            else {
                transform.position = newPos;
            }

            // Yields one frame and then checks for a stop; a request that arrives during the final
            // frame still ends the coroutine here, and OnComplete is skipped.
            yield return null;
            
            if(ShouldStop(id)) {
                yield break;
            }
        }

        // Reached only when playing turned false, one frame after the final value was written.
        if(OnComplete != null) {
            OnComplete();
        }
    }

    
    /// <summary>
    /// Same delay, timing and loop logic as MoveToCoroutine, but eases a single float for the
    /// chosen axis with the float curve and writes it into a fresh copy of the current position
    /// each frame, so the other two axes keep whatever values they have.
    /// </summary>
    private static IEnumerator MoveComponentToCoroutine(
            int id,
            Transform transform,
            Float endPos,
            VectorComponent component,
            Float time,
            Float delay,
            CoordinateSystem coordinateSystem,
            Ease ease,
            Action OnComplete,
            Loop loop,
            int numOfLoops,
            bool useRealTime
        ) {
        Float lastRealTime = Time.realtimeSinceStartup;
        // A stop request consumed during the delay ends the coroutine before the axis is ever read
        // or written.
        for(Float waited = 0.0f; waited < delay; waited += GetDeltaTime(useRealTime, ref lastRealTime)) {
            yield return null;
            if(ShouldStop(id)) {
                yield break;
            }
        }

        //calculating easing
        Float timeSoFar = 0.0f;
        Float percentage = 0.0f;
        // The whole vector is read once, after the delay, only to pull out the starting value of
        // the chosen axis.
        Vector3 start = coordinateSystem == CoordinateSystem.Local ? transform.localPosition : transform.position;
            
        // The switch has no default, so this stays 0 only if component held a value outside x, y
        // and z.
        Float startPos = 0.0f;
        
        switch(component) {
            case VectorComponent.x:
                startPos = start.x;
                break;
            case VectorComponent.y:
                startPos = start.y;
                break;
            case VectorComponent.z:
                startPos = start.z;
                break;
        }

        //calculating easing
        bool reverse = false;

        bool playing = true;

        lastRealTime = Time.realtimeSinceStartup;
        
        while(playing) {
            //calculate percentage
            if(reverse) {
                timeSoFar -= GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Same round-trip bookkeeping as the position tween: going below 0 clamps to the
                // start value, turns forward and counts one loop.
                if(percentage < 0.0f) {
                    timeSoFar = 0.0f;
                    percentage = 0.0f;
                    reverse = false;

                    numOfLoops--;
                    if(numOfLoops == 0) {
                        playing = false;
                    }
                }
            }
            else {
                timeSoFar += GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                if(percentage > 1.0f) {
                    // Same per-pass counting as the position tween; the last permitted pass clamps
                    // progress to 1 and stops.
                    if(loop == Loop.loop) {
                        numOfLoops--;
                        if(numOfLoops > 0) {
                            timeSoFar = 0.0f;
                            percentage = 0.0f;
                        }
                        else {
                            percentage = 1.0f;
                            playing = false;
                        }
                    }
                    else if(loop == Loop.pingPong) {
                        timeSoFar = time;
                        percentage = 1.0f;
                        reverse = true;
                    }
                    else {
                        percentage = 1.0f;
                        playing = false;
                    }
                }
            }

            //calculate new float
            FloatEasingFunction easeFunc = GetFloatEasingFunction(ease);
            // Example: start x 2, target 6, easeOutCubic at progress 0.5: the shifted value is
            // -0.5, its cube -0.125, plus 1 gives 0.875, so x becomes 2 + 4 * 0.875 = 5.5.
            Float newComponent = easeFunc.Invoke(startPos, endPos, percentage);

            //apply new position
            Vector3 newPos = coordinateSystem == CoordinateSystem.Local ? transform.localPosition : transform.position;
            
            switch(component) {
                case VectorComponent.x:
                    newPos.x = newComponent;
                    break;
                case VectorComponent.y:
                    newPos.y = newComponent;
                    break;
                case VectorComponent.z:
                    newPos.z = newComponent;
                    break;
            }

            // Written back in the space the start axis was taken from.
            if(coordinateSystem == CoordinateSystem.Local) {
                transform.localPosition = newPos;
            }
            else {
                transform.position = newPos;
            }

            // Stop check after the yield, as in the other coroutines; a stop here also skips
            // OnComplete.
            yield return null;
            
            if(ShouldStop(id)) {
                yield break;
            }
        }

        if(OnComplete != null) {
            OnComplete();
        }
    }
    
    #endregion
    
    #endregion
    
    #region ScaleTo
    #region ScaleFrom
    
    /// <summary>
    /// Sets localScale to scaleFrom immediately and tweens back to the scale the transform had at
    /// call time; only localScale is involved.
    /// </summary>
    public static int ScaleFrom(
            this MonoBehaviour mb,
            Vector3 scaleFrom,
            Float time,
            Float delay = 0.0f,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false
        ) {
        var transform = mb.transform; //cache transform
        var scaleTo = transform.localScale;
        transform.localScale = scaleFrom;

        // The target scale was captured before the snap above, so it is the call-time scale.
        mb.StartCoroutine(ScaleToCoroutine(++_nextAnimationId, transform, scaleTo, time, delay, ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }
    
    #endregion

    /// <summary>
    /// Tweens localScale to scale; the start scale is read after the delay.
    /// </summary>
    public static int ScaleTo(
            this MonoBehaviour mb,
            Vector3 scale,
            Float time,
            Float delay = 0.0f,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false
        ) {
        mb.StartCoroutine(ScaleToCoroutine(++_nextAnimationId, mb.transform, scale, time, delay, ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }
    
    /// <summary>
    /// Tweens only localScale.x; y and z are re-read every frame and left as they are.
    /// </summary>
    public static int ScaleXTo(this MonoBehaviour mb, Float x, Float time, Float delay = 0.0f,
        Ease ease = Ease.easeOutCubic, Action OnComplete = null, Loop loop = Loop.none, int numOfLoops = int.MaxValue,
        bool useRealTime = false) {

        mb.StartCoroutine(ScaleComponentToCoroutine(++_nextAnimationId, mb.transform, x, VectorComponent.x, time, delay
                , ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }

    /// <summary>
    /// Y-axis counterpart of ScaleXTo.
    /// </summary>
    public static int ScaleYTo(this MonoBehaviour mb, Float y, Float time, Float delay = 0.0f,
        Ease ease = Ease.easeOutCubic, Action OnComplete = null, Loop loop = Loop.none, int numOfLoops = int.MaxValue,
        bool useRealTime = false) {
            
        mb.StartCoroutine(ScaleComponentToCoroutine(++_nextAnimationId, mb.transform, y, VectorComponent.y, time, delay,
                ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }
    
    /// <summary>
    /// Z-axis counterpart of ScaleXTo.
    /// </summary>
    public static int ScaleZTo(this MonoBehaviour mb, Float z, Float time, Float delay = 0.0f,
        Ease ease = Ease.easeOutCubic, Action OnComplete = null, Loop loop = Loop.none, int numOfLoops = int.MaxValue,
        bool useRealTime = false) {

        mb.StartCoroutine(ScaleComponentToCoroutine(++_nextAnimationId, mb.transform, z, VectorComponent.z, time, delay,
                ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }

    #region internal methods
    
    /// <summary>
    /// Scale counterpart of MoveToCoroutine: identical delay, stop and loop handling, eased with
    /// the Vector3 curve between the scale at the end of the delay and endScale.
    /// </summary>
    private static IEnumerator ScaleToCoroutine(
            int id,
            Transform transform,
            Vector3 endScale,
            Float time,
            Float delay,
            Ease ease,
            Action OnComplete,
            Loop loop,
            int numOfLoops,
            bool useRealTime
        ) {
        Float lastRealTime = Time.realtimeSinceStartup;
        // A stop during the delay ends the coroutine with the scale untouched.
        for(Float waited = 0.0f; waited < delay; waited += GetDeltaTime(useRealTime, ref lastRealTime)) {
            yield return null;
            if(ShouldStop(id)) {
                yield break;
            }
        }

        Float timeSoFar = 0.0f;
        Float percentage = 0.0f;

        // Sampled after the delay, so scale changes made while waiting become the starting point.
        Vector3 startScale = transform.localScale;

        //calculating easing
        bool reverse = false;

        bool playing = true;

        lastRealTime = Time.realtimeSinceStartup;
        
        while(playing) {
            //calculate percentage
            if(reverse) {
                timeSoFar -= GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Completing a backward half snaps to the start scale and counts one round trip.
                if(percentage < 0.0f) {
                    timeSoFar = 0.0f;
                    percentage = 0.0f;
                    reverse = false;

                    numOfLoops--;
                    if(numOfLoops == 0) {
                        playing = false;
                    }
                }
            }
            else {
                timeSoFar += GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Forward overshoot: loop restarts or stops by count, pingPong turns around, none
                // clamps to the end and stops.
                if(percentage > 1.0f) {
                    if(loop == Loop.loop) {
                        numOfLoops--;
                        if(numOfLoops > 0) {
                            timeSoFar = 0.0f;
                            percentage = 0.0f;
                        }
                        else {
                            percentage = 1.0f;
                            playing = false;
                        }
                    }
                    else if(loop == Loop.pingPong) {
                        timeSoFar = time;
                        percentage = 1.0f;
                        reverse = true;
                    }
                    else {
                        percentage = 1.0f;
                        playing = false;
                    }
                }
            }

            //calculate new scale
            Vector3EasingFunction easeFunc = GetVector3EasingFunction(ease);
            Vector3 newScale = easeFunc.Invoke(startScale, endScale, percentage);
            // Curves that overshoot, such as back, elastic and spring, write values outside the
            // start-to-end range unchanged; easeInBack from a scale of 0 gives small negative
            // scales in the early frames.
            transform.localScale = newScale;

            yield return null;
            
            if(ShouldStop(id)) {
                yield break;
            }
        }

        if(OnComplete != null) {
            OnComplete();
        }
    }
    
    /// <summary>
    /// Single-axis scale tween, built like MoveComponentToCoroutine but always on localScale.
    /// </summary>
    private static IEnumerator ScaleComponentToCoroutine(
            int id,
            Transform transform,
            Float endScale,
            VectorComponent component,
            Float time,
            Float delay,
            Ease ease,
            Action OnComplete,
            Loop loop,
            int numOfLoops,
            bool useRealTime
        ) {
        Float lastRealTime = Time.realtimeSinceStartup;
        for(Float waited = 0.0f; waited < delay; waited += GetDeltaTime(useRealTime, ref lastRealTime)) {
            yield return null;
            if(ShouldStop(id)) {
                yield break;
            }
        }

        //calculating easing
        Float timeSoFar = 0.0f;
        Float percentage = 0.0f;
        Vector3 start = transform.localScale;
            
        // Stays 0 only if component held a value outside x, y and z.
        Float startScale = 0.0f;
        
        switch(component) {
            case VectorComponent.x:
                startScale = start.x;
                break;
            case VectorComponent.y:
                startScale = start.y;
                break;
            case VectorComponent.z:
                startScale = start.z;
                break;
        }

        //calculating easing
        bool reverse = false;

        bool playing = true;

        lastRealTime = Time.realtimeSinceStartup;
        
        while(playing) {
            //calculate percentage
            if(reverse) {
                timeSoFar -= GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Backward half finished: clamp to the start value and count one round trip.
                if(percentage < 0.0f) {
                    timeSoFar = 0.0f;
                    percentage = 0.0f;
                    reverse = false;

                    numOfLoops--;
                    if(numOfLoops == 0) {
                        playing = false;
                    }
                }
            }
            else {
                timeSoFar += GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Forward overshoot handled per loop mode, as in the other coroutines.
                if(percentage > 1.0f) {
                    if(loop == Loop.loop) {
                        numOfLoops--;
                        if(numOfLoops > 0) {
                            timeSoFar = 0.0f;
                            percentage = 0.0f;
                        }
                        else {
                            percentage = 1.0f;
                            playing = false;
                        }
                    }
                    else if(loop == Loop.pingPong) {
                        timeSoFar = time;
                        percentage = 1.0f;
                        reverse = true;
                    }
                    else {
                        percentage = 1.0f;
                        playing = false;
                    }
                }
            }

            //calculate new float
            FloatEasingFunction easeFunc = GetFloatEasingFunction(ease);
            // The float curve is applied to the single axis between its start and endScale.
            Float newComponent = easeFunc.Invoke(startScale, endScale, percentage);

            //apply new scale
            Vector3 newScale = transform.localScale;
            
            switch(component) {
                case VectorComponent.x:
                    newScale.x = newComponent;
                    break;
                case VectorComponent.y:
                    newScale.y = newComponent;
                    break;
                case VectorComponent.z:
                    newScale.z = newComponent;
                    break;
            }

            transform.localScale = newScale;
            yield return null;
            
            if(ShouldStop(id)) {
                yield break;
            }
        }

        if(OnComplete != null) {
            OnComplete();
        }
    }
    #endregion
    #endregion
    

    #region RotateTo

    /// <summary>
    /// Tweens the rotation toward rot in the chosen space; the start rotation is read after the
    /// delay.
    /// </summary>
    public static int RotateTo(
            this MonoBehaviour mb,
            Quaternion rot,
            Float time,
            Float delay = 0.0f,
            CoordinateSystem coordinateSystem = CoordinateSystem.Global,
            Ease ease = Ease.easeOutCubic,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = int.MaxValue,
            bool useRealTime = false
        ) {
        mb.StartCoroutine(RotateToCoroutine(++_nextAnimationId, mb.transform, rot, time, delay, coordinateSystem, ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }

    #region internal methods

    /// <summary>
    /// Eases a scalar from 0 to 1 with the float curve and uses it as the Slerp fraction between
    /// the start and end rotations, instead of easing the quaternion components.
    /// </summary>
    private static IEnumerator RotateToCoroutine(
            int id,
            Transform transform,
            Quaternion endRot,
            Float time,
            Float delay,
            CoordinateSystem coordinateSystem,
            Ease ease,
            Action OnComplete,
            Loop loop,
            int numOfLoops,
            bool useRealTime
        ) {
        Float lastRealTime = Time.realtimeSinceStartup;
        // A stop during the delay ends the coroutine before the rotation is read.
        for(Float waited = 0.0f; waited < delay; waited += GetDeltaTime(useRealTime, ref lastRealTime)) {
            yield return null;
            if(ShouldStop(id)) {
                yield break;
            }
        }

        Float timeSoFar = 0.0f;
        Float percentage = 0.0f;

        // Start rotation taken in the same space the result is written to.
        Quaternion startRot = coordinateSystem == CoordinateSystem.Local ? transform.localRotation : transform.rotation;

        //calculating easing

        bool reverse = false;

        bool playing = true;

        lastRealTime = Time.realtimeSinceStartup;
        
        while(playing) {
            //calculate percentage
            if(reverse) {
                timeSoFar -= GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Backward half finished: progress clamps to 0, so the start rotation is written
                // exactly.
                if(percentage < 0.0f) {
                    timeSoFar = 0.0f;
                    percentage = 0.0f;
                    reverse = false;

                    numOfLoops--;
                    if(numOfLoops == 0) {
                        playing = false;
                    }
                }
            }
            else {
                timeSoFar += GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Forward overshoot handled per loop mode; with none the final write uses t for
                // progress 1.
                if(percentage > 1.0f) {
                    if(loop == Loop.loop) {
                        numOfLoops--;
                        if(numOfLoops > 0) {
                            timeSoFar = 0.0f;
                            percentage = 0.0f;
                        }
                        else {
                            percentage = 1.0f;
                            playing = false;
                        }
                    }
                    else if(loop == Loop.pingPong) {
                        timeSoFar = time;
                        percentage = 1.0f;
                        reverse = true;
                    }
                    else {
                        percentage = 1.0f;
                        playing = false;
                    }
                }
            }

            //calculate new rotation
            FloatEasingFunction easeFunc = GetFloatEasingFunction(ease);
            // Example: easeInQuad at progress 0.5 gives t = 0.25, a quarter of the way along the
            // arc.
            Float t = easeFunc.Invoke(0, 1, percentage);

            // Quaternion.Slerp clamps t to 0..1, so curves that overshoot (back, elastic, spring)
            // hold the start or end rotation while outside that range instead of swinging past it.
            Quaternion newRot = Quaternion.Slerp(startRot, endRot, t);

            //apply new rotation
            if(coordinateSystem == CoordinateSystem.Local) {
                transform.localRotation = newRot;
            }
            else {
                transform.rotation = newRot;
            }

            yield return null;
            
            if(ShouldStop(id)) {
                yield break;
            }
        }

        if(OnComplete != null) {
            OnComplete();
        }
    }
    #endregion

    #endregion

    #region ValueTo

    /// <summary>
    /// Tweens a plain float from from to to and hands each frame's value to OnUpdate, with no
    /// transform involved. It defaults to linear easing and numOfLoops 0, so Loop.loop plays a
    /// single pass: the first overshoot lowers the count to -1, which is not above 0.
    /// </summary>
    public static int ValueTo(
            this MonoBehaviour mb,
            Float from,
            Float to,
            Float time,
            Action<Float> OnUpdate,
            Float delay = 0.0f,
            Ease ease = Ease.linear,
            Action OnComplete = null,
            Loop loop = Loop.none,
            int numOfLoops = 0,
            bool useRealTime = false
        ) {
        // The coroutine's first step runs inside StartCoroutine, so with no delay OnUpdate is
        // first called before this returns.
        mb.StartCoroutine(ValueToCoroutine(++_nextAnimationId, from, to, time, OnUpdate, delay, ease, OnComplete, loop, numOfLoops, useRealTime));

        return _nextAnimationId;
    }

    #region internal methods

    /// <summary>
    /// Runs the shared timing and loop logic and calls OnUpdate once per frame, including the final
    /// frame with the curve's value at progress 1 when the tween ends normally.
    /// </summary>
    private static IEnumerator ValueToCoroutine(
            int id,
            Float from,
            Float to,
            Float time,
            Action<Float> OnUpdate,
            Float delay,
            Ease ease,
            Action OnComplete,
            Loop loop,
            int numOfLoops,
            bool useRealTime
        ) {
        Float lastRealTime = Time.realtimeSinceStartup;
        // A stop during the delay ends the coroutine before OnUpdate is ever called.
        for(Float waited = 0.0f; waited < delay; waited += GetDeltaTime(useRealTime, ref lastRealTime)) {
            yield return null;
            if(ShouldStop(id)) {
                yield break;
            }
        }

        Float timeSoFar = 0.0f;
        Float percentage = 0.0f;

        //calculating easing
        bool reverse = false;
        bool playing = true;
        lastRealTime = Time.realtimeSinceStartup;
        
        while(playing) {
            //calculate percentage
            if(reverse) {
                timeSoFar -= GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Backward half finished: progress clamps to 0 so OnUpdate receives the curve's
                // start value.
                if(percentage < 0.0f) {
                    timeSoFar = 0.0f;
                    percentage = 0.0f;
                    reverse = false;

                    numOfLoops--;
                    if(numOfLoops == 0) {
                        playing = false;
                    }
                }
            }
            else {
                timeSoFar += GetDeltaTime(useRealTime, ref lastRealTime);
                percentage = timeSoFar / time;

                // Forward overshoot handled per loop mode, as in the transform tweens.
                if(percentage > 1.0f) {
                    if(loop == Loop.loop) {
                        numOfLoops--;
                        if(numOfLoops > 0) {
                            timeSoFar = 0.0f;
                            percentage = 0.0f;
                        }
                        else {
                            percentage = 1.0f;
                            playing = false;
                        }
                    }
                    else if(loop == Loop.pingPong) {
                        timeSoFar = time;
                        percentage = 1.0f;
                        reverse = true;
                    }
                    else {
                        percentage = 1.0f;
                        playing = false;
                    }
                }
            }

            //calculate new value
            FloatEasingFunction easeFunc = GetFloatEasingFunction(ease);
            // from and to are fixed for the whole tween, whereas the transform tweens sample their
            // start after the delay.
            Float newValue = easeFunc.Invoke(from, to, percentage);
            // OnUpdate is this tween's only output and is invoked every frame, the final one
            // included.
            OnUpdate(newValue);

            yield return null;
            
            if(ShouldStop(id)) {
                yield break;
            }
        }

        if(OnComplete != null) {
            OnComplete();
        }
    }
    #endregion

    #endregion

    #region easing functions

    #region get easing function

    /// <summary>
    /// Maps each Ease member to its float curve; the default branch is reached only for a value
    /// cast from a byte outside the declared members, where it logs an error and returns null.
    /// </summary>
    private static FloatEasingFunction GetFloatEasingFunction(Ease ease) {
        switch(ease) {
            case Ease.easeInQuad:
                return FloatEaseInQuad;
            case Ease.easeOutQuad:
                return FloatEaseOutQuad;
            case Ease.easeInOutQuad:
                return FloatEaseInOutQuad;
            case Ease.easeInCubic:
                return FloatEaseInCubic;
            case Ease.easeOutCubic:
                return FloatEaseOutCubic;
            case Ease.easeInOutCubic:
                return FloatEaseInOutCubic;
            case Ease.easeInQuart:
                return FloatEaseInQuart;
            case Ease.easeOutQuart:
                return FloatEaseOutQuart;
            case Ease.easeInOutQuart:
                return FloatEaseInOutQuart;
            case Ease.easeInQuint:
                return FloatEaseInQuint;
            case Ease.easeOutQuint:
                return FloatEaseOutQuint;
            case Ease.easeInOutQuint:
                return FloatEaseInOutQuint;
            case Ease.easeInSine:
                return FloatEaseInSine;
            case Ease.easeOutSine:
                return FloatEaseOutSine;
            case Ease.easeInOutSine:
                return FloatEaseInOutSine;
            case Ease.easeInExpo:
                return FloatEaseInExpo;
            case Ease.easeOutExpo:
                return FloatEaseOutExpo;
            case Ease.easeInOutExpo:
                return FloatEaseInOutExpo;
            case Ease.easeInCirc:
                return FloatEaseInCirc;
            case Ease.easeOutCirc:
                return FloatEaseOutCirc;
            case Ease.easeInOutCirc:
                return FloatEaseInOutCirc;
            case Ease.linear:
                return FloatLinear;
            case Ease.spring:
                return FloatSpring;
            case Ease.easeInBounce:
                return FloatEaseInBounce;
            case Ease.easeOutBounce:
                return FloatEaseOutBounce;
            case Ease.easeInOutBounce:
                return FloatEaseInOutBounce;
            case Ease.easeInBack:
                return FloatEaseInBack;
            case Ease.easeOutBack:
                return FloatEaseOutBack;
            case Ease.easeInOutBack:
                return FloatEaseInOutBack;
            case Ease.easeInElastic:
                return FloatEaseInElastic;
            case Ease.easeOutElastic:
                return FloatEaseOutElastic;
            case Ease.easeInOutElastic:
                return FloatEaseInOutElastic;
            default:
                Debug.LogError("Float Easing Function " + ease + " not found");
                return null;
        }
    }

    /// <summary>
    /// Vector3 counterpart used by the position and scale tweens, with the same member order and
    /// the same logging fallback.
    /// </summary>
    private static Vector3EasingFunction GetVector3EasingFunction(Ease ease) {
        switch(ease) {
            case Ease.easeInQuad:
                return Vector3EaseInQuad;
            case Ease.easeOutQuad:
                return Vector3EaseOutQuad;
            case Ease.easeInOutQuad:
                return Vector3EaseInOutQuad;
            case Ease.easeInCubic:
                return Vector3EaseInCubic;
            case Ease.easeOutCubic:
                return Vector3EaseOutCubic;
            case Ease.easeInOutCubic:
                return Vector3EaseInOutCubic;
            case Ease.easeInQuart:
                return Vector3EaseInQuart;
            case Ease.easeOutQuart:
                return Vector3EaseOutQuart;
            case Ease.easeInOutQuart:
                return Vector3EaseInOutQuart;
            case Ease.easeInQuint:
                return Vector3EaseInQuint;
            case Ease.easeOutQuint:
                return Vector3EaseOutQuint;
            case Ease.easeInOutQuint:
                return Vector3EaseInOutQuint;
            case Ease.easeInSine:
                return Vector3EaseInSine;
            case Ease.easeOutSine:
                return Vector3EaseOutSine;
            case Ease.easeInOutSine:
                return Vector3EaseInOutSine;
            case Ease.easeInExpo:
                return Vector3EaseInExpo;
            case Ease.easeOutExpo:
                return Vector3EaseOutExpo;
            case Ease.easeInOutExpo:
                return Vector3EaseInOutExpo;
            case Ease.easeInCirc:
                return Vector3EaseInCirc;
            case Ease.easeOutCirc:
                return Vector3EaseOutCirc;
            case Ease.easeInOutCirc:
                return Vector3EaseInOutCirc;
            case Ease.linear:
                return Vector3Linear;
            case Ease.spring:
                return Vector3Spring;
            case Ease.easeInBounce:
                return Vector3EaseInBounce;
            case Ease.easeOutBounce:
                return Vector3EaseOutBounce;
            case Ease.easeInOutBounce:
                return Vector3EaseInOutBounce;
            case Ease.easeInBack:
                return Vector3EaseInBack;
            case Ease.easeOutBack:
                return Vector3EaseOutBack;
            case Ease.easeInOutBack:
                return Vector3EaseInOutBack;
            case Ease.easeInElastic:
                return Vector3EaseInElastic;
            case Ease.easeOutElastic:
                return Vector3EaseOutElastic;
            case Ease.easeInOutElastic:
                return Vector3EaseInOutElastic;
            default:
                Debug.LogError("Vector3 Easing Function " + ease + " not found");
                return null;
        }
    }
    #endregion



    #region float easing

    #region linear
    /// <summary>
    /// Mathf.Lerp clamps progress to 0..1; most other curves compute outside that range without
    /// clamping.
    /// </summary>
    private static Float FloatLinear(Float start, Float end, Float value) {
        return Mathf.Lerp(start, end, value);
    }
    #endregion

    #region spring
    /// <summary>
    /// Clamps progress, then adds a decaying sine to a linear ramp and scales it by a factor that
    /// shrinks from 2.2 to 1. Progress 0 gives start and 1 gives end; at 0.5 the shaped value is
    /// about 1.05, so the result passes end by roughly 5% before settling.
    /// </summary>
    private static Float FloatSpring(Float start, Float end, Float value) {
        value = Mathf.Clamp01(value);
        value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) +
            value) * (1f + (1.2f * (1f - value)));
        return start + (end - start) * value;
    }
    #endregion

    #region quad
    /// <summary>
    /// Subtracting start turns end into the total change, the pattern most curves below follow.
    /// Example: start 2, end 6, progress 0.5 gives 4 * 0.25 + 2 = 3.
    /// </summary>
    private static Float FloatEaseInQuad(Float start, Float end, Float value) {
        end -= start;
        return end * value * value + start;
    }

    /// <summary>
    /// -c * v * (v - 2) equals c * (2v - v^2), fast early and slow late. Start 2, end 6, progress
    /// 0.5: -4 * 0.5 * -1.5 + 2 = 5.
    /// </summary>
    private static Float FloatEaseOutQuad(Float start, Float end, Float value) {
        end -= start;
        return -end * value * (value - 2) + start;
    }

    /// <summary>
    /// Dividing by 0.5 doubles progress to 0..2; below 1 an ease-in covers half the change, from 1
    /// on an ease-out covers the rest. Progress 0.75 becomes 1.5, then 0.5 after the decrement,
    /// giving -2 * (0.5 * -1.5 - 1) + 2 = 5.5 for start 2, end 6.
    /// </summary>
    private static Float FloatEaseInOutQuad(Float start, Float end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * value * value + start;
        }
        value--;
        return -end / 2 * ((value) * (value - 2) - 1) + start;
    }
    #endregion

    #region cubic
    /// <summary>
    /// Cube of progress; 0.5 gives 0.125 of the change.
    /// </summary>
    private static Float FloatEaseInCubic(Float start, Float end, Float value) {
        end -= start;
        return end * value * value * value + start;
    }

    /// <summary>
    /// Shifting progress down by 1 makes v^3 + 1 rise quickly and flatten at 1; progress 0.5 gives
    /// -0.125 + 1 = 0.875 of the change.
    /// </summary>
    private static Float FloatEaseOutCubic(Float start, Float end, Float value) {
        value--;
        end -= start;
        return end * (value * value * value + 1) + start;
    }

    /// <summary>
    /// Same halving as the quad version: progress 0.5 doubles to exactly 1, takes the second
    /// branch, becomes -1 and yields half the change, the midpoint.
    /// </summary>
    private static Float FloatEaseInOutCubic(Float start, Float end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * value * value * value + start;
        }
        value -= 2;
        return end / 2 * (value * value * value + 2) + start;
    }
    #endregion

    #region quart
    private static Float FloatEaseInQuart(Float start, Float end, Float value) {
        end -= start;
        return end * value * value * value * value + start;
    }

    /// <summary>
    /// Uses -(v^4 - 1) after the shift because an even power of the negative shifted value would
    /// otherwise bend the wrong way; progress 0.5 gives -(0.0625 - 1) = 0.9375 of the change.
    /// </summary>
    private static Float FloatEaseOutQuart(Float start, Float end, Float value) {
        value--;
        end -= start;
        return -end * (value * value * value * value - 1) + start;
    }

    /// <summary>
    /// The second half subtracts 2 and negates for the same even-power reason; at progress 1 the
    /// shifted value is 0, giving -c/2 * -2 = c, the end.
    /// </summary>
    private static Float FloatEaseInOutQuart(Float start, Float end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * value * value * value * value + start;
        }
        value -= 2;
        return -end / 2 * (value * value * value * value - 2) + start;
    }
    #endregion

    #region quint
    /// <summary>
    /// Fifth power; progress 0.5 gives 1/32 of the change, staying near start longer than the
    /// cubic.
    /// </summary>
    private static Float FloatEaseInQuint(Float start, Float end, Float value) {
        end -= start;
        return end * value * value * value * value * value + start;
    }

    /// <summary>
    /// Odd power, so the +1 form works without negation, as in the cubic; progress 0.5 gives 1 -
    /// 1/32 of the change.
    /// </summary>
    private static Float FloatEaseOutQuint(Float start, Float end, Float value) {
        value--;
        end -= start;
        return end * (value * value * value * value * value + 1) + start;
    }

    /// <summary>
    /// Halved like the other in-out curves; the two halves meet at half the change when progress is
    /// 0.5.
    /// </summary>
    private static Float FloatEaseInOutQuint(Float start, Float end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * value * value * value * value * value + start;
        }
        value -= 2;
        return end / 2 * (value * value * value * value * value + 2) + start;
    }
    #endregion

    #region sine
    /// <summary>
    /// Dividing by 1 leaves progress unchanged. Cosine falls from 1 to 0 over a quarter turn, so -c
    /// * cos + c rises from 0 to c; progress 0.5 gives about 0.293 of the change.
    /// </summary>
    private static Float FloatEaseInSine(Float start, Float end, Float value) {
        end -= start;
        return -end * Mathf.Cos(value / 1 * (Mathf.PI / 2)) + end + start;
    }

    /// <summary>
    /// Sine over a quarter turn; progress 0.5 gives about 0.707 of the change.
    /// </summary>
    private static Float FloatEaseOutSine(Float start, Float end, Float value) {
        end -= start;
        return end * Mathf.Sin(value / 1 * (Mathf.PI / 2)) + start;
    }

    /// <summary>
    /// Half a cosine period: at progress 0.5, cos(pi/2) is 0 and the result is half the change.
    /// </summary>
    private static Float FloatEaseInOutSine(Float start, Float end, Float value) {
        end -= start;
        return -end / 2 * (Mathf.Cos(Mathf.PI * value / 1) - 1) + start;
    }
    #endregion

    #region expo
    /// <summary>
    /// 2^(10(v - 1)) is 1 at progress 1 but 2^-10, about 0.001, at progress 0, so even the first
    /// frame sits that fraction of the change away from start.
    /// </summary>
    private static Float FloatEaseInExpo(Float start, Float end, Float value) {
        end -= start;
        return end * Mathf.Pow(2, 10 * (value / 1 - 1)) + start;
    }

    /// <summary>
    /// At progress 0 this is exactly start; at progress 1 it gives 1 - 2^-10, about 0.999 of the
    /// change, just short of end.
    /// </summary>
    private static Float FloatEaseOutExpo(Float start, Float end, Float value) {
        end -= start;
        return end * (-Mathf.Pow(2, -10 * value / 1) + 1) + start;
    }

    /// <summary>
    /// Each half spans its own half of the change and they meet at the midpoint: progress 0.5
    /// doubles to 1, decrements to 0 and gives c/2 * (-1 + 2) = c/2.
    /// </summary>
    private static Float FloatEaseInOutExpo(Float start, Float end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * Mathf.Pow(2, 10 * (value - 1)) + start;
        }
        value--;
        return end / 2 * (-Mathf.Pow(2, -10 * value) + 2) + start;
    }
    #endregion

    #region circ
    /// <summary>
    /// Quarter-circle arc: 1 - sqrt(1 - v^2) stays low until late, and progress 0.5 gives about
    /// 0.134 of the change. Progress outside -1..1 would make the square root NaN; the tween loops
    /// keep it within 0..1.
    /// </summary>
    private static Float FloatEaseInCirc(Float start, Float end, Float value) {
        end -= start;
        return -end * (Mathf.Sqrt(1 - value * value) - 1) + start;
    }

    /// <summary>
    /// After the shift, sqrt(1 - v^2) climbs fast; progress 0.5 gives about 0.866 of the change.
    /// </summary>
    private static Float FloatEaseOutCirc(Float start, Float end, Float value) {
        value--;
        end -= start;
        return end * Mathf.Sqrt(1 - value * value) + start;
    }

    /// <summary>
    /// Halved like the other in-out curves; the first half uses the in-arc and the second the
    /// out-arc, each over half the change.
    /// </summary>
    private static Float FloatEaseInOutCirc(Float start, Float end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return -end / 2 * (Mathf.Sqrt(1 - value * value) - 1) + start;
        }
        value -= 2;
        return end / 2 * (Mathf.Sqrt(1 - value * value) + 1) + start;
    }
    #endregion

    #region bounce
    /// <summary>
    /// Mirror of the out-bounce in both time and value: the out-curve is run on 1 - progress over
    /// the change and subtracted from the change, which moves the bounces to the start.
    /// </summary>
    private static Float FloatEaseInBounce(Float start, Float end, Float value) {
        end -= start;
        Float d = 1f;
        return end - FloatEaseOutBounce(0, end, d - value) + start;
    }

    /// <summary>
    /// Four parabola arcs share the coefficient 7.5625, which is 2.75 squared, so the first arc
    /// reaches the full change exactly at progress 1/2.75, about 0.364. The later arcs, split near
    /// 0.727 and 0.909, each dip to 0.75, 0.9375 and 0.984375 of the change at the center of their
    /// span, giving shrinking bounces that end at end.
    /// </summary>
    private static Float FloatEaseOutBounce(Float start, Float end, Float value) {
        value /= 1f;
        end -= start;
        if(value < (1 / 2.75f)) {
            return end * (7.5625f * value * value) + start;
        }
        else if(value < (2 / 2.75f)) {
            value -= (1.5f / 2.75f);
            return end * (7.5625f * value * value + .75f) + start;
        }
        else if(value < (2.5 / 2.75)) {
            value -= (2.25f / 2.75f);
            return end * (7.5625f * value * value + .9375f) + start;
        }
        else {
            value -= (2.625f / 2.75f);
            return end * (7.5625f * value * value + .984375f) + start;
        }
    }

    /// <summary>
    /// The first half replays the in-bounce at double speed over half the change; the second runs
    /// the out-bounce at double speed and adds half the change, so both give the midpoint at
    /// progress 0.5.
    /// </summary>
    private static Float FloatEaseInOutBounce(Float start, Float end, Float value) {
        end -= start;
        Float d = 1f;
        if(value < d / 2)
            return FloatEaseInBounce(0, end, value * 2) * 0.5f + start;
        return FloatEaseOutBounce(0, end, value * 2 - d) * 0.5f + end * 0.5f + start;
    }
    #endregion

    #region back
    /// <summary>
    /// s = 1.70158 sets how far the curve pulls back before moving forward. At progress 0.5, 0.25 *
    /// (2.70158 * 0.5 - 1.70158) is about -0.088, so the value is still nearly 9% of the change
    /// behind start; at progress 1 the result is exactly end.
    /// </summary>
    private static Float FloatEaseInBack(Float start, Float end, Float value) {
        end -= start;
        value /= 1;
        Float s = 1.70158f;
        return end * (value) * value * ((s + 1) * value - s) + start;
    }

    /// <summary>
    /// Shifted form of the in-curve that passes end and comes back to it; at progress 1 the shifted
    /// value is 0 and the result is exactly end.
    /// </summary>
    private static Float FloatEaseOutBack(Float start, Float end, Float value) {
        Float s = 1.70158f;
        end -= start;
        value = (value / 1) - 1;
        return end * ((value) * value * ((s + 1) * value + s) + 1) + start;
    }

    /// <summary>
    /// Multiplying s by 1.525 gives about 2.595, a stronger pull-back used in both halves; each
    /// half covers half the change and they meet at the midpoint when progress is 0.5.
    /// </summary>
    private static Float FloatEaseInOutBack(Float start, Float end, Float value) {
        Float s = 1.70158f;
        end -= start;
        value /= .5f;
        if(value < 1) {
            s *= (1.525f);
            return end / 2 * (value * value * (((s) + 1) * value - s)) + start;
        }
        value -= 2;
        s *= (1.525f);
        return end / 2 * ((value) * value * (((s) + 1) * value + s) + 2) + start;
    }
    #endregion

    #region elastic
    /// <summary>
    /// a and s start at 0, so the first branch below sets the amplitude to the change and the phase
    /// offset to p / 4 = 0.075, a quarter of the 0.3 period. Progress exactly 0 or 1 returns start
    /// or end directly.
    /// </summary>
    private static Float FloatEaseInElastic(Float start, Float end, Float value) {
        end -= start;

        Float d = 1f;
        Float p = d * 0.3f;
        Float s = 0;
        Float a = 0;

        if(value == 0)
            return start;

        // The assignment divides by d = 1, which leaves progress as is, and tests the result in
        // the same step.
        if((value = value / d) == 1)
            return start + end;

        if(a == 0f || a < Mathf.Abs(end)) {
            a = end;
            s = p / 4;
        }
        else {
            s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
        }

        // value -= 1 runs inside the Pow argument before the Sin argument is evaluated, because C#
        // evaluates operands left to right, so both use progress minus 1. The 2^(10(v - 1))
        // envelope makes the oscillation grow toward the end.
        return -(a * Mathf.Pow(2, 10 * (value -= 1)) * Mathf.Sin((value * d - s) * (2 * Mathf.PI) / p)) + start;
    }

    /// <summary>
    /// Decaying counterpart: 2^(-10v) shrinks the sine, and adding the change makes the value
    /// settle on end, swinging above and below it.
    /// </summary>
    private static Float FloatEaseOutElastic(Float start, Float end, Float value) {
        end -= start;

        Float d = 1f;
        Float p = d * 0.3f;
        Float s = 0;
        Float a = 0;

        if(value == 0)
            return start;

        if((value = value / d) == 1)
            return start + end;

        if(a == 0f || a < Mathf.Abs(end)) {
            a = end;
            s = p / 4;
        }
        else {
            s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
        }

        // Uses the unshifted progress; at progress 0.5 the envelope is 2^-5, so the swing is
        // already about 3% of the change.
        return a * Mathf.Pow(2, -10 * value) * Mathf.Sin((value * d - s) * (2 * Mathf.PI) / p) + end + start;
    }

    /// <summary>
    /// Progress is divided by d / 2 and so doubled, which is why the end test compares with 2.
    /// Below 1 it plays a half-height growing oscillation around start, from 1 on a half-height
    /// decaying one around end.
    /// </summary>
    private static Float FloatEaseInOutElastic(Float start, Float end, Float value) {
        end -= start;

        Float d = 1f;
        Float p = d * 0.3f;
        Float s = 0;
        Float a = 0;

        if(value == 0)
            return start;

        if((value = value / (d / 2)) == 2)
            return start + end;

        if(a == 0f || a < Mathf.Abs(end)) {
            a = end;
            s = p / 4;
        }
        else {
            s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
        }

        // As in the in-curve, value -= 1 inside each return is applied before the Sin argument is
        // evaluated.
        if(value < 1)
            return -0.5f * (a * Mathf.Pow(2, 10 * (value -= 1)) * Mathf.Sin((value * d - s) * (2 * Mathf.PI) / p)) + start;
        return a * Mathf.Pow(2, -10 * (value -= 1)) * Mathf.Sin((value * d - s) * (2 * Mathf.PI) / p) * 0.5f + end + start;
    }
    #endregion

    #endregion

    //vector 3

    #region vector 3 easing

    #region linear
    private static Vector3 Vector3Linear(Vector3 start, Vector3 end, Float value) {
        // Vector3.Lerp clamps progress to 0..1, matching FloatLinear.
        return Vector3.Lerp(start, end, value);
    }
    #endregion

    #region spring
    /// <summary>
    /// Same shaping as FloatSpring applied to the whole vector, so every axis shares one factor.
    /// </summary>
    private static Vector3 Vector3Spring(Vector3 start, Vector3 end, Float value) {
        value = Mathf.Clamp01(value);
        value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) +
            value) * (1f + (1.2f * (1f - value)));
        return start + (end - start) * value;
    }
    #endregion

    #region quad
    /// <summary>
    /// The Vector3 curves repeat the float formulas with the change vector scaled by a float, so
    /// each axis follows the same curve toward its own target.
    /// </summary>
    private static Vector3 Vector3EaseInQuad(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return end * value * value + start;
    }

    private static Vector3 Vector3EaseOutQuad(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return -end * value * (value - 2) + start;
    }

    /// <summary>
    /// Halving as in FloatEaseInOutQuad; progress 0.5 yields the midpoint of start and end.
    /// </summary>
    private static Vector3 Vector3EaseInOutQuad(Vector3 start, Vector3 end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * value * value + start;
        }
        value--;
        return -end / 2 * ((value) * (value - 2) - 1) + start;
    }
    #endregion

    #region cubic
    private static Vector3 Vector3EaseInCubic(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return end * value * value * value + start;
    }

    /// <summary>
    /// Same shift as FloatEaseOutCubic; progress 0.5 moves every axis 0.875 of its change.
    /// </summary>
    private static Vector3 Vector3EaseOutCubic(Vector3 start, Vector3 end, Float value) {
        value--;
        end -= start;
        return end * (value * value * value + 1) + start;
    }

    /// <summary>
    /// The two halves meet at the midpoint vector when progress is 0.5.
    /// </summary>
    private static Vector3 Vector3EaseInOutCubic(Vector3 start, Vector3 end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * value * value * value + start;
        }
        value -= 2;
        return end / 2 * (value * value * value + 2) + start;
    }
    #endregion

    #region quart
    private static Vector3 Vector3EaseInQuart(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return end * value * value * value * value + start;
    }

    /// <summary>
    /// Negated even power as in FloatEaseOutQuart; progress 0.5 gives 0.9375 of the change on each
    /// axis.
    /// </summary>
    private static Vector3 Vector3EaseOutQuart(Vector3 start, Vector3 end, Float value) {
        value--;
        end -= start;
        return -end * (value * value * value * value - 1) + start;
    }

    private static Vector3 Vector3EaseInOutQuart(Vector3 start, Vector3 end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * value * value * value * value + start;
        }
        value -= 2;
        return -end / 2 * (value * value * value * value - 2) + start;
    }
    #endregion

    #region quint
    private static Vector3 Vector3EaseInQuint(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return end * value * value * value * value * value + start;
    }

    private static Vector3 Vector3EaseOutQuint(Vector3 start, Vector3 end, Float value) {
        value--;
        end -= start;
        return end * (value * value * value * value * value + 1) + start;
    }

    private static Vector3 Vector3EaseInOutQuint(Vector3 start, Vector3 end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * value * value * value * value * value + start;
        }
        value -= 2;
        return end / 2 * (value * value * value * value * value + 2) + start;
    }
    #endregion

    #region sine
    /// <summary>
    /// Progress 0.5 gives about 0.293 of the change on each axis, as in FloatEaseInSine.
    /// </summary>
    private static Vector3 Vector3EaseInSine(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return -end * Mathf.Cos(value / 1 * (Mathf.PI / 2)) + end + start;
    }

    private static Vector3 Vector3EaseOutSine(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return end * Mathf.Sin(value / 1 * (Mathf.PI / 2)) + start;
    }

    private static Vector3 Vector3EaseInOutSine(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return -end / 2 * (Mathf.Cos(Mathf.PI * value / 1) - 1) + start;
    }
    #endregion

    #region expo
    /// <summary>
    /// At progress 0 each axis is already about 0.001 of its change away from start, as in the
    /// float version.
    /// </summary>
    private static Vector3 Vector3EaseInExpo(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return end * Mathf.Pow(2, 10 * (value / 1 - 1)) + start;
    }

    /// <summary>
    /// At progress 1 each axis is about 0.999 of its change along, as in the float version.
    /// </summary>
    private static Vector3 Vector3EaseOutExpo(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return end * (-Mathf.Pow(2, -10 * value / 1) + 1) + start;
    }

    private static Vector3 Vector3EaseInOutExpo(Vector3 start, Vector3 end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return end / 2 * Mathf.Pow(2, 10 * (value - 1)) + start;
        }
        value--;
        return end / 2 * (-Mathf.Pow(2, -10 * value) + 2) + start;
    }
    #endregion

    #region circ
    /// <summary>
    /// Square root of 1 - v^2 as in FloatEaseInCirc; progress stays within 0..1 in the tween loops.
    /// </summary>
    private static Vector3 Vector3EaseInCirc(Vector3 start, Vector3 end, Float value) {
        end -= start;
        return -end * (Mathf.Sqrt(1 - value * value) - 1) + start;
    }

    private static Vector3 Vector3EaseOutCirc(Vector3 start, Vector3 end, Float value) {
        value--;
        end -= start;
        return end * Mathf.Sqrt(1 - value * value) + start;
    }

    private static Vector3 Vector3EaseInOutCirc(Vector3 start, Vector3 end, Float value) {
        value /= .5f;
        end -= start;
        if(value < 1) {
            return -end / 2 * (Mathf.Sqrt(1 - value * value) - 1) + start;
        }
        value -= 2;
        return end / 2 * (Mathf.Sqrt(1 - value * value) + 1) + start;
    }
    #endregion

    #region bounce
    /// <summary>
    /// v is the zero vector used as the start, so the out-bounce works on the change alone, as the
    /// float version does with 0.
    /// </summary>
    private static Vector3 Vector3EaseInBounce(Vector3 start, Vector3 end, Float value) {
        end -= start;
        Vector3 v = Vector3.zero;
        Float d = 1f;
        return end - Vector3EaseOutBounce(v, end, d - value) + start;
    }

    /// <summary>
    /// Same four arcs and split points as FloatEaseOutBounce, scaling the change vector.
    /// </summary>
    private static Vector3 Vector3EaseOutBounce(Vector3 start, Vector3 end, Float value) {
        value /= 1f;
        end -= start;
        if(value < (1 / 2.75f)) {
            return end * (7.5625f * value * value) + start;
        }
        else if(value < (2 / 2.75f)) {
            value -= (1.5f / 2.75f);
            return end * (7.5625f * value * value + .75f) + start;
        }
        else if(value < (2.5 / 2.75)) {
            value -= (2.25f / 2.75f);
            return end * (7.5625f * value * value + .9375f) + start;
        }
        else {
            value -= (2.625f / 2.75f);
            return end * (7.5625f * value * value + .984375f) + start;
        }
    }

    /// <summary>
    /// Same halving and midpoint meeting as FloatEaseInOutBounce, with the zero vector as the inner
    /// start.
    /// </summary>
    private static Vector3 Vector3EaseInOutBounce(Vector3 start, Vector3 end, Float value) {
        end -= start;
        Vector3 v = Vector3.zero;
        Float d = 1f;
        if(value < d / 2)
            return Vector3EaseInBounce(v, end, value * 2) * 0.5f + start;
        return Vector3EaseOutBounce(v, end, value * 2 - d) * 0.5f + end * 0.5f + start;
    }
    #endregion

    #region back
    /// <summary>
    /// Pull-back with s = 1.70158; every axis dips by the same fraction of its own change.
    /// </summary>
    private static Vector3 Vector3EaseInBack(Vector3 start, Vector3 end, Float value) {
        end -= start;
        value /= 1;
        Float s = 1.70158f;
        return end * (value) * value * ((s + 1) * value - s) + start;
    }

    private static Vector3 Vector3EaseOutBack(Vector3 start, Vector3 end, Float value) {
        Float s = 1.70158f;
        end -= start;
        value = (value / 1) - 1;
        return end * ((value) * value * ((s + 1) * value + s) + 1) + start;
    }

    /// <summary>
    /// Stronger pull-back of about 2.595 on both halves, as in FloatEaseInOutBack.
    /// </summary>
    private static Vector3 Vector3EaseInOutBack(Vector3 start, Vector3 end, Float value) {
        Float s = 1.70158f;
        end -= start;
        value /= .5f;
        if(value < 1) {
            s *= (1.525f);
            return end / 2 * (value * value * (((s) + 1) * value - s)) + start;
        }
        value -= 2;
        s *= (1.525f);
        return end / 2 * ((value) * value * (((s) + 1) * value + s) + 2) + start;
    }
    #endregion

    #region elastic
    /// <summary>
    /// Built per axis from the float curve because the elastic amplitude is taken from each axis's
    /// own change; an axis whose start equals end gets zero amplitude and stays still.
    /// </summary>
    private static Vector3 Vector3EaseInElastic(Vector3 start, Vector3 end, Float value) {
        return new Vector3(FloatEaseInElastic(start.x, end.x, value), FloatEaseInElastic(start.y, end.y, value),
            FloatEaseInElastic(start.z, end.z, value));
    }

    /// <summary>
    /// Per-axis decaying elastic; every axis uses the same progress and settles on its own target.
    /// </summary>
    private static Vector3 Vector3EaseOutElastic(Vector3 start, Vector3 end, Float value) {
        return new Vector3(FloatEaseOutElastic(start.x, end.x, value), FloatEaseOutElastic(start.y, end.y, value),
            FloatEaseOutElastic(start.z, end.z, value));
    }

    /// <summary>
    /// Per-axis in-out elastic; every axis uses the same progress and the same halving at 0.5.
    /// </summary>
    private static Vector3 Vector3EaseInOutElastic(Vector3 start, Vector3 end, Float value) {
        return new Vector3(FloatEaseInOutElastic(start.x, end.x, value), FloatEaseInOutElastic(start.y, end.y, value),
            FloatEaseInOutElastic(start.z, end.z, value));
    }
    #endregion

    #endregion

    #endregion
}
