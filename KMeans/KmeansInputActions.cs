// Written by hand in the shape of the class Unity's Input System generates from the project's
// input asset (map "KMeans"), with only the members the project uses.
using System;
using UnityEngine.InputSystem;

namespace KMeans
{
    public partial class @KmeansInputActions : IDisposable
    {
        /// <summary>
        /// Holds the four actions; Input System actions start disabled, so nothing fires until
        /// KMeans.Enable() is called.
        /// </summary>
        private readonly InputActionMap m_KMeans;
        /// <summary>
        /// The listener last given to SetCallbacks, kept so the next call can detach it; null when
        /// none is attached.
        /// </summary>
        private IKMeansActions m_KMeansActionsCallbackInterface;
        private readonly InputAction m_KMeans_ModeAlgorithmModifier;
        private readonly InputAction m_KMeans_RestartAlgorithm;
        private readonly InputAction m_KMeans_Next;
        private readonly InputAction m_KMeans_FreezeData;

        public @KmeansInputActions()
        {
            m_KMeans = new InputActionMap("KMeans");
            // A value action read as a float from a 1D axis composite: the down arrow gives -1,
            // the up arrow +1, and neither gives 0. Holding both also gives 0, under the
            // composite's default rule that neither side wins.
            m_KMeans_ModeAlgorithmModifier = m_KMeans.AddAction("ModeAlgorithmModifier", InputActionType.Value);
            m_KMeans_ModeAlgorithmModifier.AddCompositeBinding("1DAxis")
                .With("Negative", "<Keyboard>/downArrow")
                .With("Positive", "<Keyboard>/upArrow");
            // Button actions, each bound to one key; a plain press raises started and then
            // performed, and the release raises canceled.
            m_KMeans_RestartAlgorithm = m_KMeans.AddAction("RestartAlgorithm", InputActionType.Button, "<Keyboard>/r");
            m_KMeans_Next = m_KMeans.AddAction("Next", InputActionType.Button, "<Keyboard>/space");
            m_KMeans_FreezeData = m_KMeans.AddAction("FreezeData", InputActionType.Button, "<Keyboard>/f");
        }

        /// <summary>
        /// Disables the map so no callbacks arrive after disposal; the actions themselves are not
        /// removed.
        /// </summary>
        public void Dispose()
        {
            m_KMeans.Disable();
        }

        /// <summary>
        /// Returns a fresh struct on each access, but it only carries this wrapper, so every copy
        /// reads and changes the same map and the same callback listener.
        /// </summary>
        public KMeansActions @KMeans => new KMeansActions(this);

        public struct KMeansActions
        {
            private @KmeansInputActions m_Wrapper;
            public KMeansActions(@KmeansInputActions wrapper) { m_Wrapper = wrapper; }
            public InputAction @ModeAlgorithmModifier => m_Wrapper.m_KMeans_ModeAlgorithmModifier;
            public InputAction @RestartAlgorithm => m_Wrapper.m_KMeans_RestartAlgorithm;
            public InputAction @Next => m_Wrapper.m_KMeans_Next;
            public InputAction @FreezeData => m_Wrapper.m_KMeans_FreezeData;
            public void Enable() { m_Wrapper.m_KMeans.Enable(); }
            public void Disable() { m_Wrapper.m_KMeans.Disable(); }
            /// <summary>
            /// Swaps the map's one listener: the previous listener is detached from every phase
            /// before the new one is stored and attached. Calling it twice with the same instance
            /// therefore leaves one subscription, and passing null only detaches. Each handler is
            /// attached to started, performed and canceled, so it runs up to three times per key
            /// press and release and must check context.phase or context.performed itself.
            /// </summary>
            public void SetCallbacks(IKMeansActions instance)
            {
                if (m_Wrapper.m_KMeansActionsCallbackInterface != null)
                {
                    @ModeAlgorithmModifier.started -= m_Wrapper.m_KMeansActionsCallbackInterface.OnModeAlgorithmModifier;
                    @ModeAlgorithmModifier.performed -= m_Wrapper.m_KMeansActionsCallbackInterface.OnModeAlgorithmModifier;
                    @ModeAlgorithmModifier.canceled -= m_Wrapper.m_KMeansActionsCallbackInterface.OnModeAlgorithmModifier;
                    @RestartAlgorithm.started -= m_Wrapper.m_KMeansActionsCallbackInterface.OnRestartAlgorithm;
                    @RestartAlgorithm.performed -= m_Wrapper.m_KMeansActionsCallbackInterface.OnRestartAlgorithm;
                    @RestartAlgorithm.canceled -= m_Wrapper.m_KMeansActionsCallbackInterface.OnRestartAlgorithm;
                    @Next.started -= m_Wrapper.m_KMeansActionsCallbackInterface.OnNext;
                    @Next.performed -= m_Wrapper.m_KMeansActionsCallbackInterface.OnNext;
                    @Next.canceled -= m_Wrapper.m_KMeansActionsCallbackInterface.OnNext;
                    @FreezeData.started -= m_Wrapper.m_KMeansActionsCallbackInterface.OnFreezeData;
                    @FreezeData.performed -= m_Wrapper.m_KMeansActionsCallbackInterface.OnFreezeData;
                    @FreezeData.canceled -= m_Wrapper.m_KMeansActionsCallbackInterface.OnFreezeData;
                }
                // Stored before attaching so that a later call detaches exactly this instance.
                m_Wrapper.m_KMeansActionsCallbackInterface = instance;
                if (instance != null)
                {
                    @ModeAlgorithmModifier.started += instance.OnModeAlgorithmModifier;
                    @ModeAlgorithmModifier.performed += instance.OnModeAlgorithmModifier;
                    @ModeAlgorithmModifier.canceled += instance.OnModeAlgorithmModifier;
                    @RestartAlgorithm.started += instance.OnRestartAlgorithm;
                    @RestartAlgorithm.performed += instance.OnRestartAlgorithm;
                    @RestartAlgorithm.canceled += instance.OnRestartAlgorithm;
                    @Next.started += instance.OnNext;
                    @Next.performed += instance.OnNext;
                    @Next.canceled += instance.OnNext;
                    @FreezeData.started += instance.OnFreezeData;
                    @FreezeData.performed += instance.OnFreezeData;
                    @FreezeData.canceled += instance.OnFreezeData;
                }
            }
        }

        /// <summary>
        /// Implemented by the object given to SetCallbacks; there is one method per action, and
        /// each receives every phase of that action.
        /// </summary>
        public interface IKMeansActions
        {
            void OnModeAlgorithmModifier(InputAction.CallbackContext context);
            void OnRestartAlgorithm(InputAction.CallbackContext context);
            void OnNext(InputAction.CallbackContext context);
            void OnFreezeData(InputAction.CallbackContext context);
        }
    }
}
