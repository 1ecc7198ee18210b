// Stand-in for the vehicle-physics package's ContinuousTransmission: a gearless transmission.
public class ContinuousTransmission : Transmission
{
}
