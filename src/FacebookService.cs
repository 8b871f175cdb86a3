using UniRx;

public enum FacebookEvent
{
	LOGIN,
	MY_DATA
}

/// <summary>
/// The Facebook SDK's results: LOGIN with an AccessToken, MY_DATA with a MyFacebookData.
/// </summary>
public class FacebookService
{
	public ReactiveProperty<bool> IsLoggedToFacebook = new ReactiveProperty<bool>(false);
	public Subject<Tuple<FacebookEvent, object>> FacebookEvents = new Subject<Tuple<FacebookEvent, object>>();
}
