/*
 * Declares a Prism CompositePresentationEvent that carries an object payload.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
	public class ApplicationLoaded : CompositePresentationEvent<object>
	{
	}
}
