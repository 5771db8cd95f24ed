/*
 * Base mediation view that gives every subclass the context event dispatcher, the localization
 * manager and the networking data cache through property injection.
 */
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

    public class BaseView : View
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject]
        public LocalizationManager texts { get; private set; }

        [Inject]
        public NetworkingDataCacheModel networkCache { get; private set; }
    }
