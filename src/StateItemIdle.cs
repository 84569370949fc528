public class StateItemIdle : StateBehaviour
{
}
