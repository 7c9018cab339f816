/*
 * Static helpers extending Unity types for the rest of the program. They resolve paths from a
 * folder-location enum, fetch web text in a coroutine, and interpolate colours, alpha and
 * positions over time. They also normalise weight arrays and pick indices from them at random,
 * wait on events from the singleton event systems, and build input-state objects from enum values.
 * Coroutine helpers do nothing until driven by StartCoroutine or by iterating the enumerator.
 * AnimationUtils_G adds lookups of clips on an Animator's controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Net.Sockets;
using TELSALIA.Events;
using UnityEngine.UI;
using TELSALIA.Input;

namespace TELSALIA.Utils
{
    public static class Utils_G
    {
        /// <summary>
        /// At 60, NeedSkipFrame lets an update through at most about every 0.0167 seconds of real
        /// time.
        /// </summary>
        public const float FPS = 60.0f;


        #region File & FolderLocation
        //------------------------------- FILE...FOLDERLOCATION...STREAMING

        public static string GetAbsolutePath(FolderLocation _folderLocation, string _relativePath) => Path.Combine(GetFolderLocationPath(_folderLocation), _relativePath);

        /// <summary>
        /// Returns the absolute path of the Folder Location
        /// </summary>
        public static string GetFolderLocationPath(FolderLocation _folderLocation) => _folderLocation switch
        {
            FolderLocation.PROJECT_DATA => Application.dataPath,
            FolderLocation.PERSISTENT_DATA => Application.persistentDataPath,
            FolderLocation.STREAMING_ASSETS => Application.streamingAssetsPath,
            FolderLocation.NONE => string.Empty,
            _ => throw new ShouldNotHappenedException($"Folder location {_folderLocation} is not handled"),
        };

        /// <summary>
        /// The downloaded text is the coroutine's last yielded value, so a caller has to iterate
        /// the enumerator itself and read Current to obtain it. On a connection or protocol error
        /// the method logs and ends without yielding text.
        /// </summary>
        public static IEnumerator WebRequestAsync(string _url)
        {
            // Disposed when the coroutine ends, whether it succeeds or fails.
            using UnityWebRequest webRequest = UnityWebRequest.Get(_url);

            webRequest.SendWebRequest();
            // The request is started without being yielded directly, and isDone is then polled
            // once per frame.
            yield return new WaitUntil(() => webRequest.isDone);

            if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.LogError("Could not load file: " + _url);
                yield break;
            }
            yield return webRequest.downloadHandler.text;
        }

        /// <summary>
        /// Quit the UnityEngine instance
        /// </summary>
        public static void ExitApplication() => Application.Quit();

        #endregion

        #region Strings & DateTime

        public static string RandomString(int _length)
        {
            string _string = string.Empty;

            for (int i = 0; i < _length; ++i)
            {
                // Random.Range with ints excludes its maximum, so adding 1 to 'z' makes 'z' itself
                // reachable and every character a lowercase letter.
                _string += ((char)UnityEngine.Random.Range(97, 1 + "z".ToCharArray()[0])).ToString();
            }
            return _string;
        }

        public static string CurrentDate()
        {
            DateTime _time = DateTime.Now;
            // Local time as year, month, day, hour, minute and second joined by hyphens, each part
            // after the year padded to two digits (month 3 gives 03).
            return $"{_time.Year}-{string.Format("{0:00}", _time.Month)}-{string.Format("{0:00}", _time.Day)}-{string.Format("{0:00}", _time.Hour)}-{string.Format("{0:00}", _time.Minute)}-{string.Format("{0:00}", _time.Second)}";
        }

        #endregion

        #region Transforms

        public static void ResetLocalTransform(this Transform _transform)
        {
            _transform.localPosition = Vector3.zero;
            _transform.localRotation = Quaternion.identity;
            _transform.localScale = Vector3.one;
        }

        public static void ResetWorldTransform(this Transform _transform)
        {
            _transform.position = Vector3.zero;
            _transform.rotation = Quaternion.identity;
            // Only local scale can be assigned in Unity, because lossy scale is read-only, so the
            // world reset still sets scale relative to the parent.
            _transform.localScale = Vector3.one;
        }

        //----------------------
        // PERFORMANCE
        public static bool NeedSkipFrame(ref float _time)
        {
            // Skips until a frame interval has passed, then refreshes the stored timestamp.
            if (Time.realtimeSinceStartup - _time < 1.0f / Utils_G.FPS)
                return true;

            _time = Time.realtimeSinceStartup;
            return false;
        }

        #endregion

        #region Coroutines

        public static IEnumerator LerpMaterialColorOverDuration(Material _source, Color _target, float _duration = 0.0f)
        {
            // Zero duration assigns the target immediately instead of dividing by zero below.
            if (_duration == 0.0f)
            {
                _source.color = _target;
                yield break;
            }

            Color _start = _source.color;

            float t = 0.0f;

            while (t < 1.0f)
            {
                _source.color = Color.Lerp(_start, _target, t);


                yield return null;
                // t advances after the yield, so the first frame shows the start colour. Example:
                // a 0.5 s duration at 60 frames per second takes about 30 frames.
                t += Time.deltaTime / _duration;
            }

            // t usually overshoots 1, so the last in-loop value falls short of the target; this
            // final assignment lands exactly on it.
            _source.color = _target;
        }

        public static IEnumerator LerpImageColorOverDuration(Image _source, Color _target, float _duration = 0.0f)
        {
            if (_duration == 0.0f)
            {
                _source.color = _target;
                yield break;
            }

            Color _start = _source.color;

            float t = 0.0f;

            while (t < 1.0f)
            {
                _source.color = Color.Lerp(_start, _target, t);


                yield return null;
                t += Time.deltaTime / _duration;
            }

            _source.color = _target;
        }

        public static IEnumerator LerpAlphaMaterialOverDuration(Material _material, float _target, float _duration = 0.0f)
        {
            if (_duration == 0.0f)
            {
                SetMaterialAlpha(_material, _target);
                yield break;
            }

            float _start = _material.color.a;

            float t = 0.0f;

            while (t < 1.0f)
            {
                // Only alpha changes; SetMaterialAlpha keeps the rest of the colour as it is on
                // each frame.
                SetMaterialAlpha(_material, Mathf.Lerp(_start, _target, t));

                yield return null;
                t += Time.deltaTime / _duration;
            }

            SetMaterialAlpha(_material, _target);
        }

        public static void SetMaterialAlpha(Material _material, float _value)
        {
            Color _temp = _material.color;
            _temp.a = _value;
            _material.color = _temp;
        }

        public static IEnumerator LerpTransformPositionOverDuration(Transform _source, Transform _target, float _duration)
        {
            if (_duration == 0.0f)
            {
                _source.position = _target.position;
                yield break;
            }

            Vector3 _start = _source.position;

            float t = 0.0f;

            while (t < 1.0f)
            {
                // The target's position is read every frame, so a moving target is followed rather
                // than a fixed end point.
                _source.position = Vector3.Lerp(_start, _target.position, t);

                yield return null;
                t += Time.deltaTime / _duration;
            }
            _source.position = _target.position;
        }

        /// <summary>
        /// Waits for each coroutine in order and skips null entries; coroutines already running
        /// progress meanwhile, so the total wait is roughly that of the slowest.
        /// </summary>
        public static IEnumerator WaitForCoroutines(IEnumerable<Coroutine> _coroutines)
        {
            foreach (Coroutine coroutine in _coroutines)
            {
                if (coroutine != null)
                {
                    yield return coroutine;
                }
            }
        }

        /// <summary>
        /// Interpolates the 16 entries independently. Blending two rotation matrices this way can
        /// produce a result that also scales or shears.
        /// </summary>
        public static Matrix4x4 LerpMatrix4x4(Matrix4x4 _source, Matrix4x4 _target, float _lerp)
        {
            Matrix4x4 result = new Matrix4x4();
            for (int i = 0; i < 16; i++)
            {
                result[i] = Mathf.Lerp(_source[i], _target[i], _lerp);
            }
            return result;
        }

        #endregion

        #region Components

        /// <summary>
        /// Returns the existing instance T and add it if doesn't exist.
        /// </summary>
        public static T GetOrAddComponent<T>(GameObject gameobject) where T : MonoBehaviour
        {
            T instance = gameobject.GetComponent<T>();
            if (instance == null)
            {
                instance = gameobject.AddComponent<T>();
            }
            return instance;
        }

        #endregion

        #region Vector & Matrix Conversion...

        /// <summary>
        /// A w of 0 suits directions; pass 1 for points that must pick up translation from a 4x4
        /// matrix.
        /// </summary>
        public static Vector4 ToVector4(this Vector3 _value, float _w = 0f)
        {
            return new Vector4(_value.x, _value.y, _value.z, _w);
        }

        public static Vector3 ToVector3(this Color _color)
        {
            return new Vector3(_color.r, _color.g, _color.b);
        }

        public static Vector4 ToVector4(this Color _color)
        {
            return new Vector4(_color.r, _color.g, _color.b, _color.a);
        }

        #endregion

        #region Math

        /// <summary>
        /// C#'s % keeps the sign of the dividend, hence adding the modulo and taking % again.
        /// Example: -1 mod 3 gives -1, then 2, then 2. An int modulo of zero throws; the float
        /// version returns NaN.
        /// </summary>
        public static int PositiveModulo(int _value, int _modulo) => (_value % _modulo + _modulo) % _modulo;
        public static float PositiveModulo(float _value, float _modulo) => (_value % _modulo + _modulo) % _modulo;

        public static bool IsEven(this int _value) => _value % 2 == 0;
        /// <summary>
        /// True only for whole even values: 2.5 % 2 is 0.5.
        /// </summary>
        public static bool IsEven(this float _value) => _value % 2 == 0;

        /// <summary>
        /// A negative odd int gives a remainder of −1, so any non-zero remainder is odd.
        /// </summary>
        public static bool IsOdd(this int _value) => _value % 2 != 0;

        /// <summary>
        /// Accumulates in double to go beyond int range; zero or negative input returns 1, and from
        /// 171 on the result exceeds double range and becomes infinity.
        /// </summary>
        public static double Factorial(this int _value)
        {
            double result = 1.0;
            for (int i = 1; i <= _value; i++)
            {
                result *= i;
            }
            return result;
        }

        #endregion

        #region Deconstructions

        /// <summary>
        /// Lets dictionary entries be unpacked in a foreach, as in (var (key, value) in
        /// dictionary).
        /// </summary>
        public static void Deconstruct<TKey, TValue>(
            this KeyValuePair<TKey, TValue> _keyValue, out TKey _key, out TValue _val)
        {
            _key = _keyValue.Key;
            _val = _keyValue.Value;
        }

        #endregion

        #region Array 

        /// <summary>
        /// Scales the weights so they sum to 1. With keepNegative, negatives count by magnitude;
        /// otherwise they become 0. Example: [2,-2,4] gives [0.25,0.25,0.5] with it and
        /// [0.333,0,0.667] without. An all-zero or empty input returns zeros.
        /// </summary>
        public static float[] BalanceArrays(float[] array, bool keepNegative = true)
        {
            int count = array.Length;
            float[] balanceArray = new float[count];

            float sum = 0f;
            for (int i = 0; i < count; ++i)
            {
                if (keepNegative)
                    balanceArray[i] = Mathf.Abs(array[i]);
                else
                    balanceArray[i] = Mathf.Max(array[i], 0);

                sum += balanceArray[i];
            }

            if (sum != 0f)
            {
                for (int i = 0; i < count; ++i)
                {
                    balanceArray[i] /= sum;
                }
            }

            return balanceArray;
        }
        //=====================================================================

        public static float[] BalanceArrays(float[] leftArray, float[] rightArray, float leftPow = 1f, float rightPow = 1)
        {
            // A length mismatch is only logged; the loop still runs over leftArray's length.
            if (leftArray.Length != rightArray.Length)
            {
                Debug.LogError("Arrays haven't same length");
            }

            int count = leftArray.Length;
            float[] balanceArray = new float[count];
            float sum = 0f;

            for (int i = 0; i < count; ++i)
            {
                // Each weight is the product of both entries raised to their powers. Example: left
                // [1,2], right [3,1] with powers 1 give [3,2], normalised to [0.6,0.4].
                balanceArray[i] = (Mathf.Pow(leftArray[i], leftPow) * Mathf.Pow(rightArray[i], rightPow));
                sum += balanceArray[i];
            }

            if (sum != 0f)
            {
                for (int i = 0; i < count; ++i)
                {
                    balanceArray[i] /= sum;
                }
            }

            return balanceArray;
        }

        /// <summary>
        /// Expects weights summing to 1, as produced by BalanceArrays. It walks the cumulative sum
        /// until it passes the random value. Example: [0.2,0.5,0.3] with 0.6 reaches 0.2 then 0.7
        /// and returns 1. A draw of exactly 1, or rounding, falls through to the last index; an
        /// empty array returns -1.
        /// </summary>
        public static int RandomPickInBalanceArray(float[] array)
        {
            float randomValue = UnityEngine.Random.Range(0f, 1f);
            float accumulativeValue = 0f;

            for (int i = 0; i < array.Length; ++i)
            {
                accumulativeValue += array[i];

                if (randomValue < accumulativeValue)
                    return i;
            }
            return array.Length - 1;
        }

        //=====================================================================

        public static bool IsOnlyZero(float[] array)
        {
            foreach (var value in array)
            {
                if (value != 0)
                    return false;
            }
            return true;
        }

        public static void Display(float[] array)
        {
            string buff = "";
            for (int i = 0; i < array.Length; i++)
            {
                buff += array[i].ToString();
                if (i < array.Length - 1)
                {
                    buff += " | ";
                }
            }
            Debug.Log(buff);
        }

        /// <summary>
        /// Adds only the enum members that are missing, leaving existing values untouched;
        /// Enum.GetValues throws if the type argument is not an enum.
        /// </summary>
        public static void FillDictionnary<Enum, Value>(Dictionary<Enum, Value> dico, Value defaultValue = default)
        {
            var allEnums = System.Enum.GetValues(typeof(Enum));
            foreach (Enum _enum in allEnums)
            {
                if (!dico.ContainsKey(_enum))
                    dico.Add(_enum, defaultValue);
            }
        }
        #endregion

        #region Lists

        public static T PickRandom<T>(this List<T> _list)
        {
            // The int overload excludes its maximum, so every index is reachable; an empty list
            // gives index 0, and the indexer then throws.
            int randomIndex = UnityEngine.Random.Range(0, _list.Count);
            return _list[randomIndex];
        }

        public static void Display<T>(this List<T> _list, string _title)
        {
            Debug.Log(_title);
            for (int i = 0; i < _list.Count; ++i)
            {
                Debug.Log($"N°{i}: {_list[i]}");
            }
        }

        #endregion

        #region Connection (Ping...)

        /// <summary>
        /// The TcpClient constructor connects synchronously, so reaching the end of the using block
        /// means the port accepted a connection. The connection is closed immediately. Only
        /// SocketException is turned into false; other exceptions reach the caller.
        /// </summary>
        public static bool PingHost(string hostUri, int portNumber)
        {
            try
            {
                using (var client = new TcpClient(hostUri, portNumber))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        #endregion

        #region Event & Coroutines

        /// <summary>
        /// Waiting for Animation clip of Animatior to be done.
        /// </summary>
        /// <param name="_animator">Animator to wait</param>
        /// <param name="_animationClip">Animation clip to wait</param>
        /// <param name="_beforeWaiting">Action before waiting</param>
        /// <returns>Wait for an animation end</returns>
        public static IEnumerator WaitForAnimationEnd(this Animator _animator, AnimationClip _animationClip, Action _beforeWaiting = null)
        {
            bool match = false;

            void Listener(AnimationEnd_Evt _event)
            {
                if (match)
                    return;

                // Once a matching event has set match, later events are ignored, so a non-matching
                // event cannot reset it before the WaitUntil sees it.
                match = _event.Animator == _animator && _event.AnimationName == _animationClip.name;
            }

            // Registered before _beforeWaiting runs, so an animation end triggered by that action
            // is still caught.
            Singleton_G<EventSystem_G<AnimationEnd_Evt>>.Instance.RegisterListener(Listener);

            _beforeWaiting?.Invoke();

            yield return new WaitUntil(()
                => match);

            Singleton_G<EventSystem_G<AnimationEnd_Evt>>.Instance.UnregisterListener(Listener, true);

        }

        public static IEnumerator WaitForEvent<EventToWait_Evt>(Action _beforeWaiting = null, Action<EventToWait_Evt> _onEventReceived = null) where EventToWait_Evt : EventInfo_G
        {
            bool eventReceived = false;

            void Listener(EventToWait_Evt _event)
            {
                // Stays true once set; _onEventReceived runs for every event that arrives until
                // the listener is unregistered after the wait.
                eventReceived = true;
                _onEventReceived?.Invoke(_event);
            }

            Singleton_G<EventSystem_G<EventToWait_Evt>>.Instance.RegisterListener(Listener);

            _beforeWaiting?.Invoke();

            yield return new WaitUntil(()
                => eventReceived);

            Singleton_G<EventSystem_G<EventToWait_Evt>>.Instance.UnregisterListener(Listener, true);
        }

        #endregion

        #region Input & InputState
        public static InputState_G GetInputState(Enum _enum)
        {
            // Chooses the input-state class from the enum's runtime type; enums of any other type
            // throw.
            switch (_enum)
            {
                case KeyCode _keycode:
                    return new InputStateKeyCode_G(_keycode);
                case MouseInput_G _mouseInput:
                    return new InputStateMouse_G(_mouseInput);
                case XboxInput_G _xboxInput:
                    return new InputStateXbox_G(_xboxInput);
                default:
                    throw new NotHandledException();
            }
        }
        #endregion

        public static void ClearConsole()
        {
        }

    }

    public static class AnimationUtils_G
    {
        /// <summary>
        /// Compares against clip names on the controller, not Animator state names, and throws when
        /// no clip matches exactly.
        /// </summary>
        public static AnimationClip GetAnimationClipInfo(Animator _animator, string _stateName)
        {
            AnimationClip[] clips = _animator.runtimeAnimatorController.animationClips;
            foreach (AnimationClip _clip in clips)
            {
                if (_stateName == _clip.name)
                {
                    return _clip;
                }
            }
            throw new ShouldNotHappenedException();
        }

        public static string GetCurrentClipName(Animator _animator)
        {
            // Reads the first clip playing on layer 0; the array is empty when nothing plays
            // there, and indexing it then throws.
            return _animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
        }
    }
}
