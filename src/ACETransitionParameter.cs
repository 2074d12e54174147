/*
 * Carries what one screen transition needs: whether to animate, the direction, the source and
 * target screens, and a bundle of values. The Get helpers read typed values from the bundle by
 * key.
 */
using UnityEngine;
using ACE.Navigation;
using System;

public class ACETransitionParameter 
{
	public bool Animated { get; private set; }
	public NavigationDirection Direction { get; private set; }
	public ACEUIScreen FromScreen { get; private set; }
	public ACEUIScreen ToScreen { get; private set; }
	public ACEBundle Bundle { get; private set; }

	public ACETransitionParameter(ACEUIScreen toScreen)
	{
		// This short form gives an unanimated forward transition with no source screen and an
		// empty bundle.
		Animated = false;
		Direction = NavigationDirection.Forward;
		Bundle = new ACEBundle();
		FromScreen = null;
		ToScreen = toScreen;
	}

	public ACETransitionParameter(bool animated, NavigationDirection direction, ACEBundle bundle, ACEUIScreen fromScreen, ACEUIScreen toScreen)
	{
		Animated = animated;
		Direction = direction;
		// A null bundle is replaced, so Bundle is never null after either constructor.
		Bundle = bundle != null ? bundle : new ACEBundle();
		FromScreen = fromScreen;
		ToScreen = toScreen;
	}

	public T Get<T>() {
		// The key is the type's short name. For example, Get<int>() looks up "Int32", so values
		// stored this way must use the same name.
		if(Bundle != null) return Bundle.get<T>(typeof(T).Name);
		return default(T);
	}

	public T GetFromBundle<T>(Type key) {
		if(Bundle != null) return Bundle.get<T>(key.Name);
		return default(T);
	}

	public T GetFromBundle<T>(string key) {
		if(Bundle != null) return Bundle.get<T>(key);
		return default(T);
	}
}
