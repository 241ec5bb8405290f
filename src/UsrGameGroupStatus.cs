/*
 * Three states: no change, add or remove; NOCHANGE is the default value zero.
 */
namespace Dragon
{
    public enum UsrGameGroupStatus
    {
    	NOCHANGE,
    	ADD,
    	REMOVE
    }
}
